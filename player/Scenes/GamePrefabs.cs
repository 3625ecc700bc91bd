// The prefabs of the stage: tiles, moles, the item bomb and the result banners (Resources, through SetBlock),
// and the effects the GameScene's own fields hold.
using UnityEngine;
using UI = Build;

public static class GamePrefabs
{
	const int Colours = 8;
	const int Moles = 6;

	public static void Register()
	{
		for (int n = 0; n < Colours; n++) {
			int colour = n;
			Host.RegisterResource("block_" + colour, () => Tile(colour));
		}
		for (int n = 0; n < Moles; n++) {
			string mole = "3sb_" + n;
			Host.RegisterResource(mole, () => Host.Asset(mole, go => {
				go.AddComponent<UISprite>().spriteName = mole;
				go.AddComponent<Animator>();
			}));
			string monster = "monster0" + n;
			Host.RegisterResource(monster, () => Effect(monster, false));
		}

		// The bomb overlay (700 blocks and the bomb item): block_cross and the marks tagged 0-4. Every object
		// under a tile carries a UISprite, whose depth the scripts shift.
		Host.RegisterResource("bomb", () => Host.Asset("bomb", go => {
			go.AddComponent<UISprite>();
			UI.Sprite(go, "block_cross", "block_cross");
			for (int i = 0; i <= 4; i++) {
				UI.Sprite(go, "bomb" + i, "bomb" + i, i == 0, i.ToString());
			}
		}));
		Host.RegisterResource("oops", () => Effect("oops", false));
		Host.RegisterResource("great", () => Effect("great", false));
		Host.RegisterResource("effect_chocoblock_pang", () => Effect("effect_chocoblock_pang", true));
		// SetBlock's per-cell pools (Variable.delete_particle / choco_particle).
		Host.RegisterResource("delete_particle", () => Effect("delete_particle", true));
		Host.RegisterResource("choco_particle", () => Effect("choco_particle", true));
	}

	// A tile of one colour (tag). secondOBJ_List: [0],[1] idle frames, [2] the pop sprite (also the flying
	// goal icon), [3] the special face, [4] the plain face (secondOBJ), [5] the cloud after a swap.
	static GameObject Tile(int colour)
	{
		string tag = colour.ToString();
		return Host.Asset("block_" + tag, go => {
			go.tag = tag;
			UISprite back = go.AddComponent<UISprite>();
			back.spriteName = "block_bg";
			back.depth = 5;
			G_Block block = go.AddComponent<G_Block>();
			go.AddComponent<UIDragObject>();
			go.AddComponent<UIButtonScale>();
			go.AddComponent<BoxCollider>();

			string[] names = { "idle0", "idle1", "pop", "special", "face", "cloud" };
			string[] sprites = { colour + "b02_0", colour + "b03_0", (colour - 1) + "b06_0", colour + "b04_0", colour + "b01_0", "cloud" };
			block.secondOBJ_List = new GameObject[names.Length];
			for (int i = 0; i < names.Length; i++) {
				UISprite sprite = UI.Sprite(go, names[i], sprites[i], i == 4, tag);
				sprite.depth = 6;
				block.secondOBJ_List[i] = sprite.gameObject;
			}
			block.secondOBJ = block.secondOBJ_List[4];
		});
	}

	// An effect: a sprite, with a particle system when the scripts wait out its duration.
	public static GameObject Effect(string name, bool particle)
	{
		return Host.Asset(name, go => {
			go.AddComponent<UISprite>().spriteName = name;
			if (particle) go.AddComponent<ParticleSystem>();
		});
	}

	// The prefab fields of G_Main.
	public static void Fill(G_Main main)
	{
		main.result_bomb_obj = new GameObject[] { Effect("result_star", false), Effect("result_bomb", false) };
		main.chocoTime_ani = new GameObject[] { Effect("choco_time0", false), Effect("choco_time1", false), Effect("choco_time2", false) };
		main.chocotime_particle = new GameObject[] { Effect("chocotime_particle", true) };
		main.bomb_particle = Effect("bomb_particle", true);
		main.new_get_Target = Effect("new_get_Target", true);
		main.new_bomb = Effect("new_bomb", true);
		main.item_layer = Host.Asset("item_layer", go => { });
		main.item_ani = new GameObject[5];
		for (int i = 0; i < main.item_ani.Length; i++) {
			main.item_ani[i] = Effect("item_ani" + i, false);
		}
		main.level_ani = Effect("level_ani", false);
		main.Target_succes_ani = Effect("target_success", false);
		main.bomb_effect = new GameObject[] { Effect("bomb_text0", false), Effect("bomb_text1", false) };
		main.cream_particle = Effect("cream_particle", true);
		main.chocoBall_monster = Effect("chocoBall_monster", false);
		main.pig_particle = Effect("pig_particle", true);
		main.random_particle = Effect("random_particle", true);

		// The bomb blast: [0] the patterns tagged 0 (3x3), 1/2 (column), 3/4 (row); [1] its particles.
		main.new_bombs = new GameObject[] {
			Host.Asset("new_bombs", go => {
				for (int i = 0; i <= 4; i++) {
					UI.Sprite(go, "blast" + i, "blast" + i, true, i.ToString());
				}
			}),
			Effect("new_bombs_particle", true)
		};
		main.Bgm_sound = new AudioClip[] { UI.Clip("bgm_game"), UI.Clip("bgm_choco_time") };
	}
}
