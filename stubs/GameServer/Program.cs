// Stand-in for the game's server: the command line that starts GameServer on loopback and runs until Ctrl-C.
using System;
using System.Threading;

namespace Server
{
	public static class Program
	{
		const string USAGE = "usage: GameServer [--port N] [--start-diamonds N] [--start-items N] [--coupon CODE=PRIZE]... [--notice \"TITLE|TEXT\"]...\n"
			+ "                  [--event NAME]... [--ad-reward PRIZE] [--day-bonus PRIZE] [--quiet]\n"
			+ "PRIZE: diaN (N diamonds), boltN (N lives), itemK (one item K = 1..6; hammer, shuffle, bomb, rainbow, footprint, clock)";

		public static int Main(string[] args)
		{
			int port = 8080;
			bool quiet = false;
			State state = new State();
			bool notices = false;
			try
			{
				for (int i = 0; i < args.Length; i++)
				{
					string value = i + 1 < args.Length ? args[i + 1] : null;
					switch (args[i])
					{
						case "--port": port = int.Parse(value); i++; break;
						case "--start-diamonds": state.StartDiamonds = int.Parse(value); i++; break;
						case "--start-items": state.StartItems = int.Parse(value); i++; break;
						case "--ad-reward": state.AdReward = Prize(value); i++; break;
						case "--day-bonus": state.DayBonus = Prize(value); i++; break;
						case "--event": state.Events.Add(value); i++; break;
						case "--quiet": quiet = true; break;
						case "--coupon":
						{
							string[] kv = value.Split('=', 2);
							state.Coupons[kv[0].ToUpperInvariant()] = Prize(kv[1]);
							i++;
							break;
						}
						case "--notice":
						{
							// The first --notice replaces the default notice.
							if (!notices) { state.Notices.Clear(); notices = true; }
							string[] parts = value.Split('|', 2);
							state.Notices.Add(new Notice { title = parts[0], description = parts.Length > 1 ? parts[1] : parts[0], index_seq = (state.Notices.Count + 1).ToString() });
							i++;
							break;
						}
						default: throw new ArgumentException("unknown option " + args[i]);
					}
				}
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
				Console.Error.WriteLine(USAGE);
				return 1;
			}

			GameServer server = GameServer.Start(port, state);
			if (!quiet) { server.Log = Console.Out; }
			Console.WriteLine("listening on " + server.Url);
			ManualResetEvent done = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; done.Set(); };
			done.WaitOne();
			server.Stop();
			return 0;
		}

		static string Prize(string prize)
		{
			string id, type;
			int count;
			if (!GameServer.ParsePrize(prize, out id, out type, out count)) { throw new ArgumentException("bad prize " + prize); }
			return prize;
		}
	}
}
