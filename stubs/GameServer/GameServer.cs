// Stand-in for the game's server: the players' state in memory and the .nzin endpoints the client posts to.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

namespace Server
{
	public class Post
	{
		public long post_seq;
		public string from_user_id;
		public int from_user_seq;
		public string post_type;	// "life_SEND", "DAY_BONUS", "AD_REWARD", "COUPON"
		public string item_id;		// "diamond", "life" or a Game_ITEM_* id
		public string item_type;	// "diamond", "life", "item"
		public int item_count;
		public DateTime reg_date;
	}

	public class StageResult
	{
		public int score;
		public int star;
	}

	public class Notice
	{
		public string title, image_url, description, link_url, index_seq, coercion_type = "N";
	}

	public class User
	{
		public int user_seq;
		public string user_id;
		public string device_token;
		public string upgrade_id;
		public int diamond;
		public int life = 5;
		public DateTime life_time;			// when the running 600 s wait for the next life began (life < 5)
		public int unreported_life;			// lives the clock gave that the client has not been told about
		public bool life_held;				// game100 took a life that a clear gives back
		public int[] items = new int[6];	// GameServer.ItemIds order
		public int LastStage;				// last cleared stage (1-based), 0 = none
		public Dictionary<int, StageResult> stages = new Dictionary<int, StageResult>();
		public List<Post> posts = new List<Post>();
		public Dictionary<string, DateTime> life_sent = new Dictionary<string, DateTime>();	// friend user_id -> last life sent
		public Dictionary<string, DateTime> invited = new Dictionary<string, DateTime>();	// invited id -> last invite
		public int friend_accrue_count;
		public int life_send_accrue_count;
		public DateTime day;				// the day gacha_day_count and vungle_count count for
		public int gacha_day_count;
		public int vungle_count;
		public DateTime day_bonus_day;
		public HashSet<string> coupons_used = new HashSet<string>();
	}

	/// <summary>
	/// Everything the server knows. Settings are plain fields; change them before the requests that use them.
	/// Prize names (coupons, ad reward, day bonus, fortune): "diaN" = N diamonds, "boltN" = N lives, "itemK" = one of item K (1-6).
	/// </summary>
	public class State
	{
		public readonly Dictionary<string, User> Users = new Dictionary<string, User>();		// by user_id
		public readonly Dictionary<string, string> Coupons = new Dictionary<string, string>();	// CODE (upper case) -> prize
		public readonly List<Notice> Notices = new List<Notice>();
		public readonly List<string> Events = new List<string>();		// event_info rows (names); the client reads only their count
		public int StartDiamonds = 30;
		public int StartItems = 0;
		public int ContinuePrice = 9;
		public int LifeBuyVal = 2;
		public int FortunePrice = 7;
		public int AdLimit = 3;			// the client's: it hides the ad button at 3 (Main_Menu.cs:255)
		public string AdReward = "bolt1";
		public string DayBonus = "dia1";
		public Random Rng = new Random();
		public int next_user_seq = 1;
		public long next_post_seq = 1;

		public State()
		{
			Notices.Add(new Notice { title = "Welcome", description = "Welcome! Clear stages, collect stars and send lives to your friends.", index_seq = "1" });
		}

		public DateTime Now { get { return DateTime.Now; } }

		/// <summary>The user with this user_id, or the one an account link (user200) gave this id.</summary>
		public User Find(string id)
		{
			if (string.IsNullOrEmpty(id)) { return null; }
			User u;
			if (Users.TryGetValue(id, out u)) { return u; }
			return Users.Values.FirstOrDefault(x => x.upgrade_id == id);
		}

		public User BySeq(long seq)
		{
			return Users.Values.FirstOrDefault(x => x.user_seq == seq);
		}

		/// <summary>Registers a new user as the first login does (tests use it to set up friends).</summary>
		public User AddUser(string id)
		{
			User u = new User { user_seq = next_user_seq++, user_id = id, diamond = StartDiamonds, day = Now.Date };
			for (int i = 0; i < u.items.Length; i++) { u.items[i] = StartItems; }
			Users[id] = u;
			return u;
		}

		/// <summary>Puts a prize into the user's mailbox.</summary>
		public Post AddPost(User to, User from, string post_type, string prize)
		{
			string item_id, item_type;
			int count;
			if (!GameServer.ParsePrize(prize, out item_id, out item_type, out count)) { throw new ArgumentException("unknown prize " + prize); }
			Post p = new Post { post_seq = next_post_seq++, from_user_id = from == null ? "system" : GameServer.Id(from), from_user_seq = from == null ? 0 : from.user_seq,
				post_type = post_type, item_id = item_id, item_type = item_type, item_count = count, reg_date = Now };
			to.posts.Add(p);
			return p;
		}
	}

	/// <summary>A request's packet_data: top-level scalars as text, lists as their user_id values.</summary>
	public class Packet
	{
		public readonly Dictionary<string, string> values = new Dictionary<string, string>();
		public readonly Dictionary<string, List<string>> lists = new Dictionary<string, List<string>>();

		public static Packet Parse(string text)
		{
			Packet p = new Packet();
			if (string.IsNullOrWhiteSpace(text)) { return p; }
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true }))
				{
					foreach (JsonProperty e in doc.RootElement.EnumerateObject())
					{
						if (e.Value.ValueKind == JsonValueKind.Array)
						{
							p.lists[e.Name] = e.Value.EnumerateArray().Select(x => x.ValueKind == JsonValueKind.Object && x.TryGetProperty("user_id", out JsonElement id) ? Text(id) : Text(x)).ToList();
						}
						else if (e.Value.ValueKind != JsonValueKind.Null) { p.values[e.Name] = Text(e.Value); }
					}
				}
			}
			catch (JsonException)
			{
				// The client's receipt patch (Net_Control.cs:1708-1718) breaks the text when the receipt is not
				// a {"...}]}} object, and strings are not escaped: read the plain fields, nested objects as "{".
				foreach (Match m in Regex.Matches(text, "\"(\\w+)\":(?:\"([^\"]*)\"|([-+0-9.eE]+)|(\\{))"))
				{
					p.values.TryAdd(m.Groups[1].Value, m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Success ? m.Groups[3].Value : "{");
				}
			}
			return p;
		}

		static string Text(JsonElement e)
		{
			return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
		}

		public string S(string key)
		{
			string v;
			return values.TryGetValue(key, out v) && v != string.Empty ? v : null;
		}

		/// <summary>A number sent as a float ("12", "1.234568E+07"), rounded; missing -> -1.</summary>
		public long N(string key)
		{
			double d;
			return double.TryParse(S(key), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (long)Math.Round(d) : -1;
		}

		public List<string> L(string key)
		{
			List<string> l;
			return lists.TryGetValue(key, out l) ? l : new List<string>();
		}
	}

	public class GameServer : IDisposable
	{
		public const int LIFE_MAX = 5;
		public const int LIFE_SECONDS = 600;
		public const string OK = "00000";
		public const string COUPON_NOT_FOUND = "07000";		// P_Control.coupon_success shows text_7000
		public const string COUPON_USED = "07010";			// text_7010; any other code (OK) shows text_0000
		public const string AD_LIMIT = "06000";
		public const string AD_OK = "000";					// reward200 success (Net_Control.cs:2039)
		public const string FAIL = "-1";
		public static readonly string[] ItemIds = { "Game_ITEM_HAMMER", "Game_ITEM_SHUFFLE", "Game_ITEM_BOMB", "Game_ITEM_RAINBOW", "Game_ITEM_FOOTPRINT", "Game_ITEM_CLOCK" };
		public static readonly int[] ItemPrices = { 5, 5, 10, 10, 10, 10 };				// Net_Control.cs:1625-1655
		public static readonly int[] DiamondPacks = { 10, 32, 55, 115, 360, 495 };			// Basic_ITEM_DIAMOND_<n>
		public static readonly HashSet<string> Endpoints = new HashSet<string> { "user/user000", "user/user200", "user/user120", "game/game000", "game/game100", "game/game200",
			"game/game300", "post/post000", "post/post300", "post/post400", "friend/friend000", "friend/friend100", "friend/friend300", "friend/friend400",
			"goods/goods100", "goods/goods200", "goods/goods300", "goods/goods500", "inventory/inventory000", "reward/reward200", "reward/reward300" };
		public static readonly string[] FortunePrizes = { "item1", "item2", "item3", "item4", "item5", "item6", "bolt1", "bolt3", "bolt5", "bolt10", "dia10", "dia20", "dia50", "dia100" };

		public readonly State State;
		public string Url { get; private set; }
		public TextWriter Log;

		// The blank placeholder picture (src/assets/fb_picture.png) served at each notice's image_url.
		static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
		static readonly byte[] Picture = new BinaryReader(typeof(GameServer).Assembly.GetManifestResourceStream("fb_picture.png")).ReadBytes(1 << 16);

		HttpListener listener;
		Thread thread;

		GameServer(State state)
		{
			State = state;
		}

		/// <summary>Starts serving on loopback; port 0 picks a free port.</summary>
		public static GameServer Start(int port, State state = null)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			GameServer s = new GameServer(state ?? new State());
			s.Url = "http://" + IPAddress.Loopback + ":" + port + "/";
			s.listener = new HttpListener();
			s.listener.Prefixes.Add(s.Url);
			s.listener.Prefixes.Add("http://localhost:" + port + "/");
			s.listener.Start();
			s.thread = new Thread(s.Loop) { IsBackground = true, Name = "GameServer" };
			s.thread.Start();
			return s;
		}

		public void Stop()
		{
			listener.Close();
			thread.Join(2000);
		}

		public void Dispose() => Stop();

		void Loop()
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = listener.GetContext(); }
				catch (Exception) { return; }	// stopped
				try { Serve(c); }
				catch (Exception e)
				{
					Log?.WriteLine("error: " + e);
					try { c.Response.StatusCode = 500; } catch (Exception) { }
				}
				finally { c.Response.Close(); }
			}
		}

		void Serve(HttpListenerContext c)
		{
			string path = c.Request.Url.AbsolutePath.Trim('/');
			string body = null;
			byte[] bytes = null;
			if (c.Request.HttpMethod == "GET" && path == "ping") { body = "OK"; }
			else if (c.Request.HttpMethod == "GET" && path.StartsWith("notice/")) { bytes = Picture; c.Response.ContentType = "image/png"; }
			else if (c.Request.HttpMethod == "POST" && path.EndsWith(".nzin"))
			{
				string text;
				using (StreamReader r = new StreamReader(c.Request.InputStream, Encoding.UTF8)) { text = r.ReadToEnd(); }
				string packet = HttpUtility.ParseQueryString(text, Encoding.UTF8)["packet_data"];
				JsonObject reply;
				lock (State) { reply = Handle(path.Substring(0, path.Length - 5), Packet.Parse(packet)); }
				if (reply != null)
				{
					body = reply.ToJsonString(Json);
					c.Response.ContentType = "application/json; charset=utf-8";
				}
				Log?.WriteLine(path + " " + packet + " -> " + (body ?? "404"));
			}
			if (body == null && bytes == null) { c.Response.StatusCode = 404; return; }
			bytes = bytes ?? Encoding.UTF8.GetBytes(body);
			c.Response.ContentLength64 = bytes.Length;
			c.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>Answers one endpoint ("user/user000"); null for an unknown one (404).</summary>
		public JsonObject Handle(string endpoint, Packet p)
		{
			if (!Endpoints.Contains(endpoint)) { return null; }
			if (endpoint == "user/user000") { return Login(p); }
			User u = State.BySeq(p.N("user_seq"));
			if (u == null) { return new JsonObject { ["success"] = false, ["msg"] = "unknown user_seq", ["msg_code"] = FAIL, ["mail_info"] = 0, ["vungle_count"] = 0 }; }
			Regen(u);
			NewDay(u);
			int slot;
			switch (endpoint)
			{
				case "user/user200":
					if (p.S("upgrade_id") == null) { return Reply(u, p, "no upgrade_id"); }
					u.upgrade_id = p.S("upgrade_id");
					return Reply(u, p);

				case "user/user120":
					// The client's own timer gave a life: either the clock already gave it here, or it is given now
					// (with the lives already full, as after a life taken from the mail, nothing changes).
					if (u.unreported_life > 0) { u.unreported_life--; }
					else if (u.life < LIFE_MAX)
					{
						u.life++;
						u.life_time = State.Now;
					}
					return Reply(u, p);

				case "game/game300":
					if (u.diamond < State.ContinuePrice) { return Reply(u, p, "not enough diamonds"); }
					u.diamond -= State.ContinuePrice;
					return Reply(u, p);

				case "post/post000":
					return WithPosts(Reply(u, p), u);

				case "post/post300":
				case "post/post400":
				{
					List<Post> take = endpoint == "post/post400" ? u.posts.ToList() : u.posts.Where(x => x.post_seq == p.N("post_seq")).ToList();
					if (take.Count == 0) { return WithPosts(Reply(u, p, "no such post"), u); }
					JsonArray rewards = new JsonArray();
					foreach (Post x in take)
					{
						Give(u, x.item_id, x.item_count);
						u.posts.Remove(x);
						rewards.Add(new JsonObject { ["item_id"] = x.item_id, ["item_count"] = x.item_count });
					}
					JsonObject r = WithPosts(Reply(u, p), u);
					r["reward_list"] = rewards;
					return r;
				}

				case "game/game000":
				{
					JsonObject r = Reply(u, p);
					r["Stage_Ranking"] = Ranking(u, p.L("friend_list"), (int)p.N("stage_num"));
					return r;
				}

				case "game/game100":
					if (u.life <= 0) { return Reply(u, p, "no life left"); }
					SetLife(u, u.life - 1);
					u.life_held = true;
					return Reply(u, p);

				case "game/game200":
				{
					string clear = p.S("clear_yn");
					if (clear == null) { return Reply(u, p); }		// pause
					if (clear == "Y")
					{
						int stage = (int)p.N("stage_num");
						if (stage < 1) { return Reply(u, p, "no stage_num"); }
						StageResult s;
						if (!u.stages.TryGetValue(stage, out s)) { s = u.stages[stage] = new StageResult(); }
						s.score = Math.Max(s.score, (int)Math.Max(0, p.N("score")));
						s.star = Math.Max(s.star, (int)Math.Max(0, p.N("star")));
						u.LastStage = Math.Max(u.LastStage, stage);
						if (u.life_held) { u.life++; }		// a clear gives the life back, as the client does (Net_Control.cs:1043)
					}
					u.life_held = false;
					u.unreported_life = 0;
					return Reply(u, p);
				}

				case "friend/friend300":
				{
					JsonObject r = Reply(u, p);
					r["friend_list"] = Giftable(u, p.L("friend_list"));
					return r;
				}

				case "friend/friend400":
				{
					List<User> to = Friends(u, p.L("send_list")).Where(f => CanSend(u.life_sent, f.user_id)).ToList();
					if (to.Count == 0) { return Reply(u, p, "nobody to send a life to"); }
					foreach (User f in to)
					{
						State.AddPost(f, u, "life_SEND", "bolt1");
						u.life_sent[f.user_id] = State.Now;
						u.life_send_accrue_count++;
					}
					JsonObject r = Reply(u, p);
					r["friend_list"] = Giftable(u, p.L("friend_list"));
					return r;
				}

				case "friend/friend000":
				case "friend/friend100":
				{
					if (endpoint == "friend/friend100")
					{
						foreach (string id in p.L("send_list").Where(id => !string.IsNullOrEmpty(id) && State.Find(id) == null && CanSend(u.invited, id)).Distinct())
						{
							u.invited[id] = State.Now;
							u.friend_accrue_count++;
						}
					}
					JsonArray list = new JsonArray();
					foreach (string id in p.L("friend_list").Where(id => !string.IsNullOrEmpty(id) && State.Find(id) == null).Distinct())
					{
						list.Add(new JsonObject { ["user_id"] = id, ["invite_yn"] = CanSend(u.invited, id) ? "Y" : "N", ["invite_time"] = Time(u.invited, id) });
					}
					JsonObject r = Reply(u, p);
					r["friend_list"] = list;
					return r;
				}

				case "goods/goods100":
				{
					slot = Array.IndexOf(ItemIds, p.S("item_id"));
					if (slot < 0) { return Reply(u, p, "unknown item_id"); }
					if (u.diamond < ItemPrices[slot]) { return Reply(u, p, "not enough diamonds"); }
					u.diamond -= ItemPrices[slot];
					u.items[slot]++;
					u.unreported_life = 0;
					JsonObject r = Reply(u, p);
					r["buy_item"] = new JsonObject { ["item_id"] = ItemIds[slot], ["item_count"] = u.items[slot] };
					return r;
				}

				case "goods/goods200":
				{
					int price = Math.Max(0, LIFE_MAX - u.life) * State.LifeBuyVal;
					if (u.diamond < price) { return Reply(u, p, "not enough diamonds"); }
					u.diamond -= price;
					u.life = Math.Max(u.life, LIFE_MAX);
					u.unreported_life = 0;
					return Reply(u, p);
				}

				case "goods/goods300":
				{
					string id = p.S("item_id") ?? string.Empty;
					int pack = Array.IndexOf(DiamondPacks.Select(n => "Basic_ITEM_DIAMOND_" + n).ToArray(), id);
					if (pack < 0) { return Reply(u, p, "unknown item_id"); }
					if (p.S("receipt") == null) { return Reply(u, p, "no receipt"); }
					u.diamond += DiamondPacks[pack];
					u.unreported_life = 0;
					return Reply(u, p);
				}

				case "inventory/inventory000":
					slot = Array.IndexOf(ItemIds, p.S("item_id"));
					if (slot < 0) { return Reply(u, p, "unknown item_id"); }
					if (u.items[slot] > 0) { u.items[slot]--; }	// a use of an item there is none of (a queued row) leaves the count at 0
					return Reply(u, p);

				case "reward/reward200":
					if (u.vungle_count >= State.AdLimit) { return Reply(u, p, "ad limit reached today", AD_LIMIT); }
					u.vungle_count++;
					State.AddPost(u, null, "AD_REWARD", State.AdReward);
					return Reply(u, p, null, AD_OK);

				case "reward/reward300":
				{
					string code = (p.S("coupon_number") ?? string.Empty).ToUpperInvariant();
					string prize;
					if (!State.Coupons.TryGetValue(code, out prize)) { return Reply(u, p, "coupon not found", COUPON_NOT_FOUND); }
					if (u.coupons_used.Contains(code)) { return Reply(u, p, "coupon already used", COUPON_USED); }
					u.coupons_used.Add(code);
					State.AddPost(u, null, "COUPON", prize);
					return Reply(u, p);
				}

				case "goods/goods500":
				{
					int price = u.gacha_day_count == 0 ? 0 : State.FortunePrice;
					if (u.diamond < price) { return Reply(u, p, "not enough diamonds"); }
					u.diamond -= price;
					u.gacha_day_count++;
					string prize = FortunePrizes[State.Rng.Next(FortunePrizes.Length)];
					string item_id, item_type;
					int count;
					ParsePrize(prize, out item_id, out item_type, out count);
					Give(u, item_id, count);
					JsonObject r = Reply(u, p);
					r["gacha_info"] = new JsonObject { ["gacha_id"] = "p_" + prize, ["item_id"] = item_id, ["item_count"] = count, ["price"] = price };
					return r;
				}
			}
			return null;
		}

		JsonObject Login(Packet p)
		{
			string id = p.S("user_id");
			if (id == null) { return new JsonObject { ["success"] = false, ["msg"] = "no user_id", ["msg_code"] = FAIL }; }
			User u = State.Find(id);
			bool join = u == null;
			if (join) { u = State.AddUser(id); }
			if (p.S("device_token") != null) { u.device_token = p.S("device_token"); }
			Regen(u);
			NewDay(u);
			JsonObject bonus = null;
			if (u.day_bonus_day != State.Now.Date)
			{
				u.day_bonus_day = State.Now.Date;
				Post b = State.AddPost(u, null, "DAY_BONUS", State.DayBonus);
				bonus = new JsonObject { ["post_seq"] = b.post_seq, ["item_id"] = b.item_id, ["item_count"] = b.item_count };
			}
			u.unreported_life = 0;
			JsonObject r = Reply(u, p);
			r["user"] = UserNode(u, join ? "J" : "L");
			r["world_stage"] = new JsonArray(u.stages.OrderBy(s => s.Key).Select(s => (JsonNode)new JsonObject { ["stage_num"] = s.Key, ["stage_star"] = s.Value.star }).ToArray());
			r["notice_list"] = new JsonArray(State.Notices.Select(n => (JsonNode)new JsonObject {
				["title"] = n.title, ["image_url"] = n.image_url ?? Url + "notice/" + n.index_seq + ".png", ["description"] = n.description,
				["link_url"] = n.link_url ?? Url, ["index_seq"] = n.index_seq, ["coercion_type"] = n.coercion_type }).ToArray());
			r["event_info"] = new JsonArray(State.Events.Select(e => (JsonNode)e).ToArray());
			if (bonus != null) { r["day_bonus"] = bonus; }
			return r;
		}

		/// <summary>The keys every reply carries; msg set = the request could not be met (success false).</summary>
		JsonObject Reply(User u, Packet p, string msg = null, string code = null)
		{
			JsonObject r = new JsonObject
			{
				["success"] = msg == null,
				["msg_code"] = code ?? (msg == null ? OK : FAIL),
				["mail_info"] = u.posts.Count,
				["vungle_count"] = u.vungle_count,
				["friend_invite"] = "N",
				["user"] = UserNode(u, "L"),
				["my_inventory"] = new JsonArray(ItemIds.Select((id, i) => (JsonNode)new JsonObject { ["item_id"] = id, ["item_count"] = u.items[i] }).ToArray()),
				["my_friend_map"] = new JsonArray(Friends(u, p.L("friend_list")).Select(f => (JsonNode)new JsonObject { ["user_id"] = Id(f), ["LastStage"] = f.LastStage }).ToArray()),
			};
			if (msg != null) { r["msg"] = msg; }
			return r;
		}

		JsonObject UserNode(User u, string action_type)
		{
			return new JsonObject
			{
				["user_seq"] = u.user_seq, ["user_id"] = u.user_id, ["diamond"] = u.diamond, ["life"] = u.life, ["life_add_time"] = LifeAddTime(u),
				["LastStage"] = u.LastStage, ["friend_accrue_count"] = u.friend_accrue_count, ["life_send_accrue_count"] = u.life_send_accrue_count,
				["action_type"] = action_type, ["day_ck"] = u.gacha_day_count == 0 ? 1 : 0, ["gacha_day_count"] = u.gacha_day_count,
			};
		}

		JsonObject WithPosts(JsonObject r, User u)
		{
			r["post_list"] = new JsonArray(u.posts.Select(x => (JsonNode)new JsonObject {
				["from_user_id"] = x.from_user_id, ["from_user_seq"] = x.from_user_seq, ["status"] = "N", ["post_seq"] = x.post_seq, ["item_id"] = x.item_id,
				["post_type"] = x.post_type, ["item_count"] = x.item_count, ["item_type"] = x.item_type, ["reg_date"] = x.reg_date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) }).ToArray());
			r["reward_list"] = new JsonArray();
			return r;
		}

		/// <summary>Known users among the ids the client sent, without the user itself.</summary>
		List<User> Friends(User u, List<string> ids)
		{
			return ids.Select(State.Find).Where(f => f != null && f != u).Distinct().ToList();
		}

		/// <summary>A friend's id as the client knows it: the Facebook id its account was linked to (user200), else its user_id.</summary>
		internal static string Id(User f)
		{
			return f.upgrade_id ?? f.user_id;
		}

		JsonArray Giftable(User u, List<string> ids)
		{
			return new JsonArray(Friends(u, ids).Select(f => (JsonNode)new JsonObject {
				["user_id"] = Id(f), ["send_yn"] = CanSend(u.life_sent, f.user_id) ? "Y" : "N", ["send_time"] = Time(u.life_sent, f.user_id) }).ToArray());
		}

		/// <summary>Friends with a score for the stage by max_score, then the user's own row last (the client moves it to the top).</summary>
		JsonArray Ranking(User u, List<string> ids, int stage)
		{
			List<User> rows = Friends(u, ids).Where(f => f.stages.ContainsKey(stage)).ToList();
			rows.Add(u);
			rows = rows.OrderByDescending(x => Score(x, stage)).ToList();
			JsonArray list = new JsonArray();
			JsonObject own = null;
			for (int i = 0; i < rows.Count; i++)
			{
				JsonObject row = new JsonObject { ["user_seq"] = rows[i].user_seq, ["max_score"] = Score(rows[i], stage), ["user_id"] = rows[i] == u ? u.user_id : Id(rows[i]), ["ranking"] = i + 1 };
				if (rows[i] == u) { own = row; } else { list.Add(row); }
			}
			list.Add(own);
			return list;
		}

		static int Score(User u, int stage)
		{
			StageResult s;
			return u.stages.TryGetValue(stage, out s) ? s.score : 0;
		}

		bool CanSend(Dictionary<string, DateTime> sent, string id)
		{
			DateTime t;
			return !sent.TryGetValue(id, out t) || (State.Now - t).TotalHours >= 24;
		}

		static string Time(Dictionary<string, DateTime> sent, string id)
		{
			DateTime t;
			return sent.TryGetValue(id, out t) ? t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : "0";
		}

		/// <summary>Lives the wall clock gave since the last request: one per 600 s while below 5.</summary>
		void Regen(User u)
		{
			if (u.life >= LIFE_MAX) { return; }
			int n = (int)((State.Now - u.life_time).TotalSeconds / LIFE_SECONDS);
			if (n <= 0) { return; }
			int add = Math.Min(n, LIFE_MAX - u.life);
			u.life += add;
			u.unreported_life += add;
			u.life_time = u.life_time.AddSeconds(n * LIFE_SECONDS);
		}

		void SetLife(User u, int life)
		{
			if (u.life >= LIFE_MAX && life < LIFE_MAX) { u.life_time = State.Now; }
			u.life = life;
		}

		long LifeAddTime(User u)
		{
			return u.life >= LIFE_MAX ? 0 : (long)Math.Ceiling(LIFE_SECONDS - (State.Now - u.life_time).TotalSeconds);
		}

		void NewDay(User u)
		{
			if (u.day == State.Now.Date) { return; }
			u.day = State.Now.Date;
			u.gacha_day_count = 0;
			u.vungle_count = 0;
		}

		void Give(User u, string item_id, int count)
		{
			int slot = Array.IndexOf(ItemIds, item_id);
			if (slot >= 0) { u.items[slot] += count; }
			else if (item_id == "diamond") { u.diamond += count; }
			else if (item_id == "life") { u.life += count; }
		}

		/// <summary>"diaN" -> N diamonds, "boltN" -> N lives, "itemK" -> one Game_ITEM (K = 1..6).</summary>
		public static bool ParsePrize(string prize, out string item_id, out string item_type, out int count)
		{
			item_id = item_type = null;
			count = 0;
			Match m = Regex.Match(prize ?? string.Empty, "^(dia|bolt|item)([0-9]+)$");
			if (!m.Success || !int.TryParse(m.Groups[2].Value, out int n) || n < 1) { return false; }
			switch (m.Groups[1].Value)
			{
				case "dia": item_id = item_type = "diamond"; count = n; break;
				case "bolt": item_id = item_type = "life"; count = n; break;
				default:
					if (n > ItemIds.Length) { return false; }
					item_id = ItemIds[n - 1]; item_type = "item"; count = 1;
					break;
			}
			return true;
		}
	}
}
