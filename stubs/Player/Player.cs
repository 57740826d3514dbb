// Stand-in for the Unity player, the host program: points the game's settings at this machine, loads its first scene, runs frames, prints what the screen shows and takes taps on standard input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace Player
{
	public static class Host
	{
		/// <summary>The scenes in build order: the first is the one the game starts with.</summary>
		public static readonly List<string> Scenes = new List<string> { "Intro", "Loading", "Map", "Game", "Restart", "DownloadAssetsScene" };

		/// <summary>The repository's root: the folder holding Game.slnx, upwards from the working folder or the program.</summary>
		public static string FindRoot()
		{
			foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "Game.slnx"))) return d.FullName;
			throw new DirectoryNotFoundException("no Game.slnx above " + Directory.GetCurrentDirectory());
		}

		/// <summary>
		/// Points everything the game would reach outside at this machine and the repository's folders:
		/// the server at serverUrl, the connection check at 127.0.0.1, asset bundles and remote images
		/// at the folder stubs/Player/Bundles (a bundle list with no bundles: the art is not here), the
		/// player's files (PlayerPrefs, caches) at dataFolder.
		/// </summary>
		public static void Configure(string root, string serverUrl, string dataFolder)
		{
			Resources.Root = Path.Combine(root, "Resources");
			SceneManager.ScenesFolder = Path.Combine(root, "stubs", "Player", "Scenes");
			SceneManager.BuildScenes = Scenes;
			UnityEngine.Application.Root = dataFolder;
			PlayerPrefs.Reload();
			App.Net.ServerConnection.DefaultServerURL = serverUrl;
			App.Net.NetworkCheck.PingAddress = "127.0.0.1";
			App.Res.Ab.AssetBundleConfig.Url = new Uri(Path.Combine(root, "stubs", "Player", "Bundles")).AbsoluteUri;
			App.Res.Ab.AssetBundleConfig.RemoteDataUrl = App.Res.Ab.AssetBundleConfig.Url;
		}

		/// <summary>Loads the first scene, as the player does when the game starts.</summary>
		public static void Start(string scene)
		{
			SceneManager.Load(scene, LoadSceneMode.Single);
		}

		/// <summary>The battle preview, as a developer opens its scene in the running game: the BattlePreview scene, served by the booted Root (kept across loads).</summary>
		public static void OpenBattlePreview()
		{
			SceneManager.LoadScene("BattlePreview");
		}

		/// <summary>The object at a path such as "Root/UiManager/Button" (inactive ones included); null if none.</summary>
		public static GameObject Find(string path)
		{
			var parts = path.Trim('/').Split(new[] { '/' }, 2);
			foreach (var go in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject))
			{
				if (go.name != parts[0]) continue;
				if (parts.Length == 1) return go;
				var t = go.transform.Find(parts[1]);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		/// <summary>A user's tap on the object at the path: false if there is no active object there.</summary>
		public static bool Tap(string path)
		{
			var go = Find(path);
			if (go == null || !go.activeInHierarchy) return false;
			ExecuteEvents.Tap(go);
			return true;
		}

		/// <summary>A user's finger moving from one object to another (paths as for Tap): false if either is no active object or nothing there is dragged.</summary>
		public static bool Drag(string from, string to)
		{
			GameObject a = Find(from), b = Find(to);
			return a != null && a.activeInHierarchy && b != null && b.activeInHierarchy && ExecuteEvents.Drag(a, b);
		}

		/// <summary>One key press as the code reads it: the GUI event of the next frame's OnGUI, and Input's key down for that frame. False for no such key.</summary>
		public static bool Key(string name)
		{
			KeyCode key;
			if (!Enum.TryParse(name, true, out key)) return false;
			UnityEngine.Event.current = new UnityEngine.Event { type = EventType.KeyDown, keyCode = key };
			UnityEngine.Input.keysDown.Add(key);
			Engine.RunFrame();
			UnityEngine.Input.keysDown.Clear();
			return true;
		}

		/// <summary>A user moving the slider at the path to the value: false if there is no active one there.</summary>
		public static bool Set(string path, float value)
		{
			var go = Find(path);
			var slider = go == null ? null : go.GetComponent<UnityEngine.UI.Slider>();
			if (slider == null || !slider.IsActive()) return false;
			slider.value = value;
			return true;
		}

		/// <summary>A message the engine sends every active object's scripts (OnApplicationPause, OnApplicationQuit).</summary>
		public static void SendToAll(string message, object value)
		{
			foreach (var go in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject))
				go.BroadcastMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>A scene object that a tap reaches (no pointer handler at or above it, an enabled collider) and whose scripts take OnMouseDown or OnMouseUp.</summary>
		static bool TakesMouse(MonoBehaviour b)
		{
			if (ExecuteEvents.GetEventHandler<IPointerClickHandler>(b.gameObject) != null || ExecuteEvents.GetEventHandler<IPointerDownHandler>(b.gameObject) != null || !ExecuteEvents.HasEnabledCollider(b.gameObject)) return false;
			for (var t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				if (t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(m => m.Name == "OnMouseDown" || m.Name == "OnMouseUp")) return true;
			return false;
		}

		/// <summary>A user's touch on the screen away from any button, as screens that read Input's touches see it: one frame with an ended touch.</summary>
		public static void Touch()
		{
			UnityEngine.Input.touches = new[] { new UnityEngine.Touch { phase = UnityEngine.TouchPhase.Ended } };
			UnityEngine.Engine.RunFrame();
			UnityEngine.Input.touches = new UnityEngine.Touch[0];
		}

		/// <summary>A user's finger sliding across the screen's middle, away from the buttons, as screens that read Input's touches see it: "left" moves it from the right to the left (the view goes right), "right" the other way. False for another direction.</summary>
		public static bool Swipe(string direction)
		{
			if (direction != "left" && direction != "right") return false;
			float y = Screen.height * 0.6f, right = Screen.width * 0.9f, left = Screen.width * 0.1f;
			var from = new Vector2(direction == "left" ? right : left, y);
			var to = new Vector2(direction == "left" ? left : right, y);
			Fingers(new[] { from }, new[] { to });
			return true;
		}

		/// <summary>A user's two fingers on the screen's middle, away from the buttons: "in" closes them (the view zooms out), "out" opens them (it zooms in). False for another direction.</summary>
		public static bool Pinch(string direction)
		{
			if (direction != "in" && direction != "out") return false;
			var center = new Vector2(Screen.width * 0.5f, Screen.height * 0.6f);
			Vector2 apart = new Vector2(Screen.width * 0.3f, 0), close = new Vector2(Screen.width * 0.05f, 0);
			Vector2 from = direction == "in" ? apart : close, to = direction == "in" ? close : apart;
			Fingers(new[] { center - from, center + from }, new[] { center - to, center + to });
			return true;
		}

		/// <summary>Fingers down at their starts, moving to their ends over ten frames, then up: Input's touches, one frame a phase.</summary>
		static void Fingers(Vector2[] from, Vector2[] to)
		{
			const int moves = 10;
			for (int step = 0; step <= moves + 1; step++)
			{
				var phase = step == 0 ? UnityEngine.TouchPhase.Began : step > moves ? UnityEngine.TouchPhase.Ended : UnityEngine.TouchPhase.Moved;
				UnityEngine.Input.touches = from.Select((start, i) => new UnityEngine.Touch { fingerId = i, phase = phase, position = Vector2.Lerp(start, to[i], step / (float)moves) }).ToArray();
				Engine.RunFrame();
			}
			UnityEngine.Input.touches = new UnityEngine.Touch[0];
		}

		/// <summary>A user's typing into the input field at the path (a tap to focus it, then the text): false if there is no active one there.</summary>
		public static bool Type(string path, string text)
		{
			var go = Find(path);
			if (go == null || !go.activeInHierarchy || go.GetComponent<UnityEngine.UI.InputField>() == null) return false;
			ExecuteEvents.Tap(go);
			go.GetComponent<UnityEngine.UI.InputField>().text = text;
			return true;
		}

		static string PathOf(Transform t)
		{
			var names = new List<string>();
			for (; t != null; t = t.parent) names.Insert(0, t.name);
			return string.Join("/", names);
		}

		/// <summary>The open scene and windows: what the screen is at.</summary>
		public static string Where()
		{
			var windows = UnityEngine.Object.FindObjectsOfType<Lib.Ui.WindowController>().Select(w => w.name).Distinct();
			return "scene " + SceneManager.GetActiveScene().name + " | windows: " + string.Join(", ", windows);
		}

		/// <summary>What the screen shows: the scene and windows, the active texts, the buttons and scene objects a user can tap, input fields and sliders.</summary>
		public static string Describe()
		{
			var sb = new StringBuilder();
			sb.AppendLine("== " + Where());
			var texts = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.enabled).Select(t => new { t.transform, t.text })
				.Concat(UnityEngine.Object.FindObjectsOfType<TMPro.TMP_Text>().Where(t => t.enabled).Select(t => new { t.transform, t.text }));
			foreach (var t in texts.Where(t => !string.IsNullOrWhiteSpace(t.text)))
				sb.AppendLine("  text  " + PathOf(t.transform) + ": " + t.text.Replace("\n", " / "));
			var buttons = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>().Where(b => b.IsActive() && b.interactable).Select(b => b.transform)
				.Concat(UnityEngine.Object.FindObjectsOfType<Lib.Ui.MainFrameButton>().Where(b => b.isActiveAndEnabled).Select(b => b.transform))
				.Distinct();
			foreach (var b in buttons)
				sb.AppendLine("  button " + PathOf(b));
			foreach (var f in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.InputField>().Where(f => f.IsActive() && f.interactable))
				sb.AppendLine("  input  " + PathOf(f.transform));
			foreach (var o in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.isActiveAndEnabled && TakesMouse(b)).Select(b => b.transform).Distinct())
				sb.AppendLine("  object " + PathOf(o));
			foreach (var s in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Slider>().Where(s => s.IsActive() && s.interactable))
				sb.AppendLine("  slider " + PathOf(s.transform) + " = " + s.value);
			return sb.ToString();
		}

		/// <summary>Runs frames until the screen (scene and windows) has stayed the same for quietFrames, at most maxFrames; prints each change.</summary>
		public static void Settle(TextWriter output, int quietFrames, int maxFrames)
		{
			var last = Where();
			int quiet = 0;
			for (int i = 0; i < maxFrames && quiet < quietFrames; i++)
			{
				// An answer on its way counts as a change to come: game time waits for it.
				while (WWW.InFlight > 0) System.Threading.Thread.Sleep(5);
				Engine.RunFrame();
				var now = Where();
				if (now == last) { quiet++; continue; }
				output.WriteLine("-- " + now);
				last = now;
				quiet = 0;
			}
		}

		public static int Main(string[] args)
		{
			var root = FindRoot();
			var data = Path.Combine(Directory.GetCurrentDirectory(), "player-data");
			if (Directory.Exists(data)) Directory.Delete(data, true); // a fresh install each run: the server stand-in keeps its profiles in memory only
			Directory.CreateDirectory(data);
			var log = new StreamWriter(Path.Combine(data, "log.txt")) { AutoFlush = true };
			UnityEngine.Debug.Output = log;
			using (var server = new GameServer.Server(0, Path.Combine(root, "stubs", "GameServer", "NewPlayer.json"), Path.Combine(root, "Resources", "Data", "gamedb.txt")))
			{
				foreach (var a in args.Where(a => a.StartsWith("--experiments="))) server.Experiments.UnionWith(a.Substring(14).Split(','));
				server.NewUsersBeforeTutorial = args.Contains("--new-user");
				var intro = args.Contains("--intro"); // the first prompt comes at the Intro's logo, before its timer starts the boot
				foreach (var a in args.Where(a => a.StartsWith("--inbox=")))
				{
					// An operator's plain text message (the client's inbox type 3), with its link if given, in each new profile's inbox.
					var textAndLink = a.Substring(8).Split(new[] { '|' }, 2);
					var message = new JObject { ["inboxId"] = 1, ["type"] = 3, ["created"] = DateTime.UtcNow.ToString("o"), ["actionsTaken"] = 0,
						["payload"] = new JObject { ["text"] = textAndLink[0], ["url"] = textAndLink.Length > 1 ? textAndLink[1] : null } };
					server.EditNewPlayer = p => p["userProfile"]["inbox"] = new JObject { ["lastId"] = 1, ["messages"] = new JObject { ["1"] = message.DeepClone() } };
				}
				args = args.Where(a => !a.StartsWith("--")).ToArray();
				Configure(root, server.Url, data);
				Console.WriteLine("Player: game server stand-in at " + server.Url + "; log in " + Path.Combine(data, "log.txt"));
				Console.WriteLine("Type the path of a button or object to tap it, 'drag FROM TO' to drag, 'type PATH TEXT' to fill an input field, 'set PATH VALUE' to move a slider, 'key K' to press a key, 'touch' to touch the screen away from buttons, 'swipe left|right' to slide a finger across it, 'pinch in|out' to close or open two fingers on it, 'pause' and 'resume' to leave and come back to the app, 'wait' to let time pass, 'quit' to end.");
				var preview = args.Length > 0 && args[0] == "BattlePreview";
				Start(args.Length > 0 && !preview ? args[0] : Scenes[0]);
				if (preview)
				{
					// The game boots as usual; once the Map is on, the preview scene loads.
					for (int i = 0; i < 6000 && !(App.Root.BootFinished && SceneManager.GetActiveScene().name == "Map"); i++)
					{
						while (WWW.InFlight > 0) System.Threading.Thread.Sleep(5);
						Engine.RunFrame();
					}
					Settle(Console.Out, 60, 3000);
					OpenBattlePreview();
				}
				while (true)
				{
					Settle(Console.Out, intro ? 1 : 180, 6000);
					intro = false;
					string line = null;
					if (!UnityEngine.Application.Quitting) // the game quit ends the Player as it ends the app
					{
						Console.Write(Describe());
						Console.Write("> ");
						line = Console.ReadLine();
					}
					if (line == null || line.Trim() == "quit" || UnityEngine.Application.Quitting)
					{
						SendToAll("OnApplicationQuit", null);
						return 0;
					}
					line = line.Trim();
					if (line == "" || line == "wait") continue;
					if (line == "touch") { Touch(); continue; }
					if (line == "pause" || line == "resume") { SendToAll("OnApplicationPause", line == "pause"); continue; }
					var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					float value;
					if (words[0] == "drag" && words.Length == 3) { if (!Drag(words[1], words[2])) Console.WriteLine("nothing to drag from " + words[1] + " to " + words[2]); continue; }
					if (words[0] == "swipe" && words.Length == 2) { if (!Swipe(words[1])) Console.WriteLine("swipe left or right"); continue; }
					if (words[0] == "pinch" && words.Length == 2) { if (!Pinch(words[1])) Console.WriteLine("pinch in or out"); continue; }
					if (words[0] == "key" && words.Length == 2) { if (!Key(words[1])) Console.WriteLine("no key " + words[1]); continue; }
					if (words[0] == "set" && words.Length == 3 && float.TryParse(words[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
					{
						if (!Set(words[1], value)) Console.WriteLine("no slider at " + words[1]);
						continue;
					}
					if (line.StartsWith("type "))
					{
						var parts = line.Substring(5).Trim().Split(new[] { ' ' }, 2);
						if (!Type(parts[0], parts.Length > 1 ? parts[1] : "")) Console.WriteLine("no input field at " + parts[0]);
						continue;
					}
					if (!Tap(line)) Console.WriteLine("nothing to tap at " + line);
				}
			}
		}
	}
}
