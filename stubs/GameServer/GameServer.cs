// Stand-in for the game's server: a plain HTTP server on 127.0.0.1 that answers the client's request batches (POST /api) from one in-memory profile per user, so the client's own code runs. It is not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// The protocol, as App.Net.ServerConnection speaks it: a form with fields data (the JSON batch: key,
	/// sessionKey, requestId, version, actions [{id, type, ...}]), sig and bundle_code; the reply is gzip
	/// JSON {responseId, responseCode, time, updates {userProfile {section: ...}, matchProfile, key,
	/// sessionKey}, reactions [{id, detail {status, message, ...}}]}. Errors come as HTTP status 900
	/// (unknown user), 901 (unreadable batch), 903 (no signature), 904 (no bundle code) or 500.
	/// </summary>
	public class Server : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		readonly Thread thread;
		readonly object gate = new object();
		readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
		readonly string newPlayerFile;
		readonly JObject gameData;
		readonly Clans clans = new Clans();

		/// <summary>The base URL, e.g. http://127.0.0.1:5123</summary>
		public string Url { get; private set; }
		/// <summary>Stand-in only, for tests: when set, the next batch is answered with this HTTP status and no body.</summary>
		public int FailNextWith;
		/// <summary>The experiments the stand-in passes for every player, as for a tester's account (get_experiments); none unless set.</summary>
		public readonly HashSet<string> Experiments = new HashSet<string>();
		/// <summary>Stand-in only: new players start before the tutorial, as a fresh install's first user (without the finished records of the game data's Tutorial-episode missions).</summary>
		public bool NewUsersBeforeTutorial;
		/// <summary>Stand-in only, for tests and the Player's --inbox: changes the next new players' files (e.g. their team, their inbox) before they are made.</summary>
		public Action<JObject> EditNewPlayer;
		/// <summary>Every action type asked for, in order (what the client sent).</summary>
		public readonly List<string> Received = new List<string>();
		/// <summary>Stand-in only, for tests: the game data the stand-in reads, where a test adds what its world update adds.</summary>
		public JObject GameData { get { return gameData; } }

		/// <param name="gameDataFile">The game data the client ships (Resources/Data/gamedb.txt): costs come from it.</param>
		public Server(int port, string newPlayerFile, string gameDataFile)
		{
			this.newPlayerFile = newPlayerFile;
			gameData = JObject.Parse(File.ReadAllText(gameDataFile));
			if (port == 0) port = FreePort();
			Url = "http://127.0.0.1:" + port;
			listener.Prefixes.Add(Url + "/");
			listener.Start();
			thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
			thread.Start();
		}

		static int FreePort()
		{
			var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			l.Start();
			var port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		public Player PlayerOf(string key) { lock (gate) { Player p; return players.TryGetValue(key ?? "", out p) ? p : null; } }

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); }
				catch (Exception) { return; }
				try { Handle(ctx); }
				catch (Exception e) { Reply(ctx, 500, "Internal Server Error", Encoding.UTF8.GetBytes(e.Message), false); }
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			var path = ctx.Request.Url.AbsolutePath;
			if (path == "/clanchatpolling")
			{
				long updated;
				lock (gate) updated = clans.ChatUpdated(ctx.Request.QueryString["key"]);
				Reply(ctx, 200, "OK", Encoding.UTF8.GetBytes(updated.ToString()), false);
				return;
			}
			if (path != "/api")
			{
				Reply(ctx, 404, "Not Found", new byte[0], false);
				return;
			}
			string body;
			using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
			var form = body.Split('&').Select(p => p.Split(new[] { '=' }, 2))
				.ToDictionary(p => Uri.UnescapeDataString(p[0].Replace('+', ' ')), p => p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "");
			string data, sig, bundle;
			form.TryGetValue("data", out data); form.TryGetValue("sig", out sig); form.TryGetValue("bundle_code", out bundle);
			int fail = Interlocked.Exchange(ref FailNextWith, 0);
			if (fail != 0) { Reply(ctx, fail, "Failed", new byte[0], false); return; }
			if (string.IsNullOrEmpty(sig)) { Reply(ctx, 903, "Signature", new byte[0], false); return; }
			if (string.IsNullOrEmpty(bundle)) { Reply(ctx, 904, "Version", new byte[0], false); return; }
			JObject batch;
			try { batch = JObject.Parse(data); }
			catch (Exception) { Reply(ctx, 901, "Data", new byte[0], false); return; }
			JObject reply;
			lock (gate)
			{
				var key = (string)batch["key"];
				Player player;
				if (string.IsNullOrEmpty(key) || key == "new")
				{
					key = Guid.NewGuid().ToString("N");
					var newPlayer = JObject.Parse(File.ReadAllText(newPlayerFile));
					if (NewUsersBeforeTutorial)
						foreach (var r in newPlayer["userProfile"]["progress"]["records"].Where(r => (string)gameData["Missions"][(string)r["missionId"]]?["Episode"] == "Tutorial").ToList()) r.Remove();
					foreach (var experiment in ((JObject)newPlayer["experiments"]).Properties().Where(e => Experiments.Contains(e.Name)))
						foreach (var section in ((JObject)experiment.Value).Properties()) newPlayer["userProfile"][section.Name] = section.Value;
					if (EditNewPlayer != null) EditNewPlayer(newPlayer);
					player = new Player(key, newPlayer, gameData) { Experiments = Experiments };
					player.Everyone = players.Values;
					players[key] = player;
				}
				else if (!players.TryGetValue(key, out player))
				{
					Reply(ctx, 900, "Auth", new byte[0], false);
					return;
				}
				reply = Process(player, batch);
			}
			Reply(ctx, 200, "OK", Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None)), true);
		}

		JObject Process(Player player, JObject batch)
		{
			var reactions = new JArray();
			var changed = new HashSet<string>();
			foreach (JObject action in (JArray)batch["actions"] ?? new JArray())
			{
				var type = (string)action["type"];
				Received.Add(type);
				JObject detail;
				try { detail = type == "recover_account" ? RecoverAccount(action) : clans.Perform(player, type, action, changed) ?? player.Perform(type, action, changed); }
				catch (InvalidOperationException e) { detail = new JObject { ["status"] = "error", ["message"] = "Invalid/" + e.Message }; }
				if (detail["status"] == null) detail["status"] = "ok";
				if (detail["message"] == null) detail["message"] = "";
				reactions.Add(new JObject { ["id"] = action["id"], ["detail"] = detail });
			}
			player.Match["teamPower"] = player.TeamPower();
			var profile = new JObject();
			foreach (var section in changed) profile[section] = player.Profile[section].DeepClone();
			var updates = new JObject
			{
				["userProfile"] = profile,
				["matchProfile"] = player.Match.DeepClone(),
				["key"] = player.Key,
				["sessionKey"] = player.SessionKey,
			};
			return new JObject
			{
				["responseId"] = batch["requestId"] ?? 0,
				["responseCode"] = "OK",
				["time"] = DateTime.UtcNow.ToString("o"),
				["updates"] = updates,
				["reactions"] = reactions,
			};
		}

		/// <summary>The keys of the account whose id and recovery token were given, else an error.</summary>
		JObject RecoverAccount(JObject action)
		{
			var found = players.Values.FirstOrDefault(p => (string)p.Profile["info"]["id"] == (string)action["accountId"] && p.RecoveryToken == (string)action["recoveryToken"]);
			if (found == null) return new JObject { ["error"] = "no such account" };
			return new JObject { ["useKey"] = found.Key, ["useSessionKey"] = found.SessionKey, ["lastResponseKey"] = 0 };
		}

		static void Reply(HttpListenerContext ctx, int status, string reason, byte[] body, bool gzip)
		{
			var resp = ctx.Response;
			resp.StatusCode = status;
			resp.StatusDescription = reason;
			if (gzip)
			{
				using (var ms = new MemoryStream())
				{
					using (var gz = new GZipStream(ms, CompressionMode.Compress)) gz.Write(body, 0, body.Length);
					body = ms.ToArray();
				}
				resp.AddHeader("Content-Encoding", "gzip");
			}
			resp.ContentLength64 = body.Length;
			resp.OutputStream.Write(body, 0, body.Length);
			resp.Close();
		}

		public void Dispose() { listener.Close(); }

		public static void Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: GameServer GAMEDATA_FILE [PORT]");
				return;
			}
			int port = args.Length > 1 ? int.Parse(args[1]) : 5123;
			var file = Path.Combine(AppContext.BaseDirectory, "NewPlayer.json");
			using (var server = new Server(port, file, args[0]))
			{
				Console.WriteLine("GameServer stand-in listening on " + server.Url);
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
