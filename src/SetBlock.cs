using UnityEngine;

/// <summary>
/// Builds the 7 x 8 board of a stage and turns blocks into special blocks.
/// </summary>
// Stage maps: Default_Block.json {"Default_Block":{"Stage_<n>":"<56 codes>"}} and Special_Block.json
// {"Special_Block":{"Stage_<n>":"<56 codes>"}}, cells row by row from the top left (index y * 7 + x).
// Default_Block: 0 = a random colour from the stage's regen table, 1-7 = that colour.
// Special_Block: 0 = none, otherwise the special code of the cell (Special_Block_setting). 3xx and 80c take
// the colour xx / c, 6xx, 900, 901 and 1000 are colourless (block_0), the others keep the Default_Block colour.
public class SetBlock
{
	private static SetBlock _instance;

	//colour tag of each cell while the board is built (-1 = not chosen yet), and whether it can join a match
	private int[,] colour = new int[7, 8];
	private bool[,] link = new bool[7, 8];

	public static SetBlock Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new SetBlock();
			}
			return _instance;
		}
	}

	public Object Get(string name)
	{
		return Resources.Load(name);
	}

	public Object Block_one_Set(string name)
	{
		return Resources.Load(name);
	}

	public bool Block_setting(GameObject _obj)
	{
		int[,] code = new int[7, 8];
		for(int y = 0; y < 8; y++)
		{
			for(int x = 0; x < 7; x++)
			{
				code[x, y] = int.Parse(Variable.Instance.special_type[y * 7 + x]);
				int kind = code[x, y] / 100 * 100;
				colour[x, y] = int.Parse(Variable.Instance.block_type[y * 7 + x]);
				if(kind == 300 || kind == 800)
				{
					colour[x, y] = code[x, y] % 100;
				}else if(kind == 600 || kind == 900 || kind == 1000)
				{
					colour[x, y] = 0;
				}else if(colour[x, y] == 0)
				{
					colour[x, y] = -1;
				}
				// The cells G_Controler.CheckBlock can join: plain, bonus, monster and bomb blocks; a colour cover
				// (800) is not taken itself but joins the neighbours of its colour.
				link[x, y] = kind == 0 || kind == 400 || kind == 500 || kind == 700 || kind == 800;
			}
		}

		// Random colours never complete a group of 4, so the board starts without a match.
		for(int y = 0; y < 8; y++)
		{
			for(int x = 0; x < 7; x++)
			{
				if(colour[x, y] == -1)
				{
					Random_Colour(x, y);
				}
			}
		}

		for(int y = 0; y < 8; y++)
		{
			for(int x = 0; x < 7; x++)
			{
				float pos_x = 96 * x - 288;
				float pos_y = 336 - 96 * y;
				// Start_Block drops the tiles from above into their cells.
				GameObject obj = Place("block_" + colour[x, y], _obj, new Vector3(pos_x, pos_y + 768, 0));
				obj.name = x + "_" + y;

				Variable.Block _block = new Variable.Block();
				_block.SetBlock(colour[x, y], x, y, obj, pos_x, pos_y, colour[x, y]);
				_block.Block_Move = true;
				_block.Change_block_turn = 3;
				if(code[x, y] != 0)
				{
					Special_Block_setting(code[x, y], ref _block);
				}
				Variable.Instance.Block_Data[x, y] = _block.getBlock();

				Variable.Instance.delete_particle[x, y] = Particle("delete_particle", _obj, pos_x, pos_y);
				Variable.Instance.choco_particle[x, y] = Particle("choco_particle", _obj, pos_x, pos_y);
			}
		}

		Variable.Instance.drag_start_x = -1;
		Variable.Instance.drag_start_y = -1;
		Variable.Instance.drag_end_x = -1;
		Variable.Instance.drag_end_y = -1;
		Variable.Instance.Stage_Info.result = string.Empty;
		return true;
	}

	//a plain colour by the regen table's odds
	private void Random_Colour(int x, int y)
	{
		colour[x, y] = 1;
		for(int t = 0; t < 100; t++)
		{
			int roll = Random.Range(0, 100);
			for(int i = 0; i < Variable.Instance.regen_type.Count; i++)
			{
				if(roll < Variable.Instance.regen_type[i][1])
				{
					if(Variable.Instance.regen_type[i][0] <= 7)
					{
						colour[x, y] = Variable.Instance.regen_type[i][0];
						if(Group(x, y, colour[x, y], new bool[7, 8]) < 4)
						{
							return;
						}
					}
					break;
				}
			}
		}
	}

	//size of the same-colour group the cell belongs to
	private int Group(int x, int y, int c, bool[,] seen)
	{
		if(x < 0 || x > 6 || y < 0 || y > 7 || seen[x, y] || !link[x, y] || colour[x, y] != c)
		{
			return 0;
		}
		seen[x, y] = true;
		return 1 + Group(x - 1, y, c, seen) + Group(x + 1, y, c, seen) + Group(x, y - 1, c, seen) + Group(x, y + 1, c, seen);
	}

	private GameObject Particle(string name, GameObject parent, float pos_x, float pos_y)
	{
		GameObject obj = Place(name, parent, new Vector3(pos_x, pos_y, 0));
		obj.SetActive(false);
		return obj;
	}

	//a copy of the prefab name under parent at localPosition
	private GameObject Place(string name, GameObject parent, Vector3 localPosition)
	{
		GameObject obj = Object.Instantiate(Get(name), Vector3.zero, Quaternion.identity) as GameObject;
		obj.transform.parent = parent.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = localPosition;
		return obj;
	}

	/// <summary>
	/// Makes b the special block code: its type, durability (Block_Destroy_turn), whether it can be moved,
	/// and its overlay (Special_object) under the tile.
	/// </summary>
	public void Special_Block_setting(int code, ref Variable.Block b)
	{
		int kind = code / 100 * 100;
		int n = code % 100;
		G_Block g = b.Block_object.GetComponent<G_Block>();
		b.Block_type = code;
		switch(kind)
		{
		// chocolate cover (counts for the 101-200 goals) and layered obstacle: n hits, one child per
		// hit count, tagged with it; the child of the hits left is shown
		case 100:
		case 200:
			b.Block_Destroy_turn = n;
			b.Block_Move = false;
			b.Special_object = Overlay(b.Block_object, kind == 100 ? "cover" : "layer", "", "0");
			for(int i = 1; i <= n; i++)
			{
				Overlay(b.Special_object, "hit_" + i, (kind == 100 ? "2sb_" : "4sb_") + (i - 1), i.ToString()).SetActive(i == n);
			}
			break;
		// mole of colour n: 2 hits
		case 300:
			b.Block_Destroy_turn = 2;
			b.Block_Move = false;
			Hide(b, g);
			b.Special_object = Overlay(b.Block_object, "mole", "", "0");
			Overlay(b.Special_object, "mole_sprite", "3sb_" + (int.Parse(b.Block_object.tag) - 1), "0");
			break;
		// bonus icon for bonus slot n (1-9), flies to the slot tagged n when cleared
		case 400:
			Face(g);
			b.Special_object = Overlay(b.Block_object, "bonus", "6sb_" + (n - 1), n.ToString());
			break;
		// chocolate monster: matched like its colour, covers a neighbour each turn
		case 500:
			b.Block_Move = false;
			b.Special_object = Overlay(b.Block_object, "monster", "8sb_6", "0");
			break;
		// 600 empty cell, 6xx wall: never cleared
		case 600:
			b.Block_Destroy_turn = 1;
			b.Block_Move = false;
			Hide(b, g);
			if(n != 0)
			{
				b.Special_object = Overlay(b.Block_object, "wall", "7sb_" + (n - 1), "0");
			}
			break;
		// bomb: n = 1 row, 2 column, 3 row and column, 4 the 3 x 3 around it
		case 700:
			Face(g);
			b.Special_object = Place("bomb", b.Block_object, Vector3.zero);
			foreach(GameObject child in Util.Select_FindChild_List(b.Special_object, true))
			{
				child.SetActive(child.tag == "0" || child.tag == n.ToString());
			}
			// G_Main.Change_Block_size takes the 10 back when the bomb turns plain again.
			foreach(UISprite sprite in b.Block_object.GetComponentsInChildren<UISprite>(true))
			{
				sprite.depth += 10;
			}
			break;
		// cover hiding colour n: 1 hit, re-coloured every turn
		case 800:
			b.Block_Destroy_turn = 1;
			b.Block_Move = false;
			Hide(b, g);
			g.secondOBJ.tag = n.ToString();
			b.Special_object = Overlay(b.Block_object, "recolor", "9sb_" + (n - 1), "0");
			break;
		// cream (takes the colour of a cleared neighbour) and random block (turns into a random special
		// next to a clear)
		case 900:
		case 1000:
			b.Block_Destroy_turn = 1;
			b.Block_Move = false;
			Hide(b, g);
			b.Special_object = Overlay(b.Block_object, kind == 900 ? "cream" : "random", kind == 900 ? "5sb_" + n : "1sb_0", "0");
			break;
		}
	}

	//covered blocks show only their overlay; hits and conversions show the tile again
	private void Hide(Variable.Block b, G_Block g)
	{
		b.Block_object.GetComponent<UISprite>().enabled = false;
		g.secondOBJ.SetActive(false);
	}

	//bonus and bomb blocks wear face 3 until G_Main.Change_Block_size gives back face 4
	private void Face(G_Block g)
	{
		g.secondOBJ.SetActive(false);
		g.secondOBJ = g.secondOBJ_List[3];
		g.secondOBJ.SetActive(true);
	}

	private GameObject Overlay(GameObject parent, string name, string sprite, string tag)
	{
		GameObject obj = new GameObject(name);
		obj.tag = tag;
		UISprite _sprite = obj.AddComponent<UISprite>();
		_sprite.spriteName = sprite;
		_sprite.depth = parent.GetComponent<UISprite>().depth + 2;
		obj.transform.parent = parent.transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		return obj;
	}
}
