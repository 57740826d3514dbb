// Stand-in for the Unity engine: UnityEngine.SceneManagement. LoadScene builds a scene's objects from the host's scene files (SceneManager.ScenesFolder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string sceneName;
		internal int index;
		public string name { get { return sceneName; } }
		public string path { get { return sceneName; } }
		public bool IsValid() { return sceneName != null; }
		public static bool operator ==(Scene a, Scene b) { return a.sceneName == b.sceneName; }
		public static bool operator !=(Scene a, Scene b) { return a.sceneName != b.sceneName; }
		public override bool Equals(object o) { return o is Scene && this == (Scene)o; }
		public override int GetHashCode() { return (sceneName ?? "").GetHashCode(); }
	}

	public static class SceneManager
	{
		/// <summary>The folder of the host's scenes: a scene is a file NAME.json holding a JSON array of objects in the plain prefab format.</summary>
		public static string ScenesFolder = "Scenes";
		/// <summary>The scenes in build order (for build indices); the host may set it.</summary>
		public static List<string> BuildScenes = new List<string>();
		static Scene active = new Scene { sceneName = "", index = -1 };
		static readonly List<KeyValuePair<string, LoadSceneMode>> pending = new List<KeyValuePair<string, LoadSceneMode>>();
		static readonly List<AsyncOperation> pendingOps = new List<AsyncOperation>();

		public static event Action<Scene, LoadSceneMode> sceneLoaded;
		public static event Action<Scene> sceneUnloaded;
		public static event Action<Scene, Scene> activeSceneChanged;

		public static Scene GetActiveScene() { return active; }

		static string NameOf(int index) { return index >= 0 && index < BuildScenes.Count ? BuildScenes[index] : index.ToString(); }
		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { pending.Add(new KeyValuePair<string, LoadSceneMode>(sceneName, mode)); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameOf(sceneBuildIndex), LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			LoadScene(sceneName, mode);
			bool loaded = false;
			var op = new AsyncOperation();
			op.doneWhen = () => loaded;
			pendingOps.Add(op);
			finishers.Add(() => loaded = true);
			return op;
		}
		static readonly List<Action> finishers = new List<Action>();

		internal static void Reset() { active = new Scene { sceneName = "", index = -1 }; pending.Clear(); pendingOps.Clear(); finishers.Clear(); }

		/// <summary>Runs at the end of a frame: loads the scenes asked for during it.</summary>
		internal static void LoadPending()
		{
			var todo = pending.ToList(); pending.Clear();
			var done = finishers.ToList(); finishers.Clear();
			var ops = pendingOps.ToList(); pendingOps.Clear();
			foreach (var p in todo) Load(p.Key, p.Value);
			foreach (var d in done) d();
			foreach (var op in ops) op.Complete();
		}

		/// <summary>Loads a scene at once: destroys every object not kept with DontDestroyOnLoad, then builds the scene's objects.</summary>
		public static void Load(string sceneName, LoadSceneMode mode)
		{
			var file = Path.Combine(ScenesFolder, sceneName + ".json");
			if (!File.Exists(file)) throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded: no " + file);
			var old = active;
			if (mode == LoadSceneMode.Single)
			{
				foreach (var go in Engine.Objects.ToArray())
					if (go.transform.parent == null && !go.keepOnLoad) Engine.DestroyNow(go);
				sceneUnloaded?.Invoke(old);
			}
			active = new Scene { sceneName = sceneName, index = BuildScenes.IndexOf(sceneName) };
			// As the engine does: every object of the scene exists before the first Awake runs.
			var built = JArray.Parse(File.ReadAllText(file)).OfType<JObject>().Select(obj => Prefabs.Build(obj, false, "GameObject", false)).ToList();
			foreach (var go in built) Engine.WakeTree(go);
			sceneLoaded?.Invoke(active, mode);
			// As the engine does, the scene the game starts with is no level load.
			if (!string.IsNullOrEmpty(old.sceneName))
				foreach (var b in Object.FindObjectsOfType<MonoBehaviour>()) Engine.Message(b, "OnLevelWasLoaded", active.index);
			if (mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(old, active);
		}
	}
}
