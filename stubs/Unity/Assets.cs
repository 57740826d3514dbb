// Stand-in for the Unity engine: assets (sprites, textures, materials, clips, fonts, text, asset bundles) and Resources, which reads the Resources/ folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; set; } = 1;
		public int height { get; set; } = 1;
		public TextureWrapMode wrapMode { get; set; }
	}
	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
		/// <summary>
		/// Only checks for null: the bytes are not decoded and the size stays as it was, where
		/// Unity decodes PNG or JPG data into the texture and resizes it.
		/// </summary>
		public bool LoadImage(byte[] data) { return data != null; }
		/// <summary>
		/// Always empty, where Unity returns the texture encoded as PNG.
		/// </summary>
		public byte[] EncodeToPNG() { return new byte[0]; }
		/// <summary>
		/// ReadPixels and Apply do nothing here, so no pixels are copied or uploaded.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}
	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture active { get; set; }
		public void Release() { }
	}
	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100;
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
		/// <summary>
		/// Always zero, where Unity returns the sprite's nine-slice border.
		/// </summary>
		public Vector4 border { get { return Vector4.zero; } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture == null ? "" : texture.name };
		}
		internal static Sprite Blank(string name) { return new Sprite { texture = new Texture2D(1, 1) { name = name }, rect = new Rect(0, 0, 1, 1), name = name }; }
	}
	public class Shader : Object
	{
		/// <summary>
		/// Never null here, where Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; name = shader == null ? "" : shader.name; }
		public Material(Material source) { shader = source.shader; name = source.name; color = source.color; foreach (var p in source.props) props[p.Key] = p.Value; }
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public void SetFloat(string name, float value) { props[name] = value; }
		/// <summary>
		/// Stored under the id's digits, so GetFloat by name never sees it, where in Unity the id
		/// from Shader.PropertyToID names the same property.
		/// </summary>
		public void SetFloat(int id, float value) { props[id.ToString()] = value; }
		public float GetFloat(string name) { object v; return props.TryGetValue(name, out v) ? (float)v : 0; }
		public void SetColor(string name, Color value) { props[name] = value; }
		public void SetInt(string name, int value) { props[name] = value; }
	}
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
		public int samples { get; set; }
		public int channels { get; set; } = 1;
		public int frequency { get; set; } = 44100;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = (float)lengthSamples / frequency }; }
	}
	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
		public int fontSize { get; set; }
	}
	public class TextAsset : Object
	{
		readonly byte[] data;
		public TextAsset() : this("") { }
		public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
		internal TextAsset(byte[] bytes) { data = bytes; }
		public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
	}
	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public Bounds bounds { get; set; }
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
	}
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;
		public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
	}
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
		public AnimationCurve() : this(new Keyframe[0]) { }
		public int length { get { return keys.Length; } }
		public Keyframe this[int index] { get { return keys[index]; } }
		/// <summary>Piecewise-linear between keys; held flat outside them.</summary>
		public float Evaluate(float time)
		{
			// The keys' tangents are not used here, where Unity shapes each segment with them; the
			// keys are taken as already sorted by time.
			if (keys.Length == 0) return 0;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (time <= keys[i].time)
				{
					var a = keys[i - 1]; var b = keys[i];
					return b.time == a.time ? b.value : a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
				}
			return keys[keys.Length - 1].value;
		}
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd)); }
	}
	public sealed class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
		public string stringParameter { get; set; }
		public int intParameter { get; set; }
		public float floatParameter { get; set; }
		public Object objectReferenceParameter { get; set; }
		public AnimatorClipInfo animatorClipInfo { get; set; }
	}
	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; set; }
	}
	public sealed class AnimationClip : Object
	{
		readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		public AnimationEvent[] events { get { return eventList.ToArray(); } set { eventList.Clear(); eventList.AddRange(value); } }
		public void AddEvent(AnimationEvent evt) { eventList.Add(evt); }
	}
	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	/// <summary>Reads the game's Resources/ folder: text files as TextAsset, *.prefab files (the stand-in's plain prefab format) as GameObject; every other asset is a blank placeholder.</summary>
	public static class Resources
	{
		static string root;
		/// <summary>The Resources folder: the host may set it; else the first Resources/ found upwards from the working folder or the program's folder.</summary>
		public static string Root
		{
			get { return root ?? (root = Find(Directory.GetCurrentDirectory()) ?? Find(AppContext.BaseDirectory) ?? "Resources"); }
			set { root = value; cache.Clear(); }
		}
		static string Find(string dir)
		{
			for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Resources"))) return Path.Combine(d.FullName, "Resources");
			return null;
		}
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			var key = path + "|" + systemTypeInstance.FullName;
			Object found;
			if (cache.TryGetValue(key, out found) && found != null) return found;
			found = LoadUncached(path, systemTypeInstance);
			if (found != null) cache[key] = found;
			return found;
		}
		static Object LoadUncached(string path, Type type)
		{
			// The engine's resource paths ignore case, so each folder and the file match without it.
			var parts = path.Replace('\\', '/').Split('/');
			var dir = Root;
			foreach (var part in parts.Take(parts.Length - 1))
				dir = (Directory.Exists(dir) ? Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase)) : null) ?? Path.Combine(dir, part);
			var baseName = parts[parts.Length - 1];
			var files = Directory.Exists(dir) ? Directory.GetFiles(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), baseName, StringComparison.OrdinalIgnoreCase)).ToList() : new List<string>();
			var prefab = files.FirstOrDefault(f => f.EndsWith(".prefab"));
			if (prefab != null && (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type)))
			{
				var go = Prefabs.Load(prefab);
				if (type.IsAssignableFrom(typeof(GameObject))) return go;
				return go.GetComponent(type);
			}
			var file = files.FirstOrDefault(f => !f.EndsWith(".prefab"));
			if (file != null && type.IsAssignableFrom(typeof(TextAsset)))
				return new TextAsset(File.ReadAllBytes(file)) { name = baseName };
			// A missing asset of an art type still comes back as a blank placeholder, where Unity
			// returns null.
			return Placeholder(type, baseName);
		}
		/// <summary>A blank asset of an art type (sprite, clip, material, texture, font ...); null for other types.</summary>
		internal static Object Placeholder(Type type, string name)
		{
			if (type == typeof(Sprite)) return Sprite.Blank(name);
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(1, 1) { name = name };
			if (type == typeof(AudioClip)) return new AudioClip { name = name, length = 1f };
			if (type == typeof(Material)) return new Material((Shader)null) { name = name };
			if (type == typeof(Font)) return new Font(name);
			if (type == typeof(Shader)) return new Shader { name = name };
			if (type == typeof(AnimationClip)) return new AnimationClip { name = name };
			if (type == typeof(RuntimeAnimatorController)) return new RuntimeAnimatorController { name = name };
			if (type == typeof(Mesh)) return new Mesh { name = name };
			if (type == typeof(AssetBundleManifest)) return new AssetBundleManifest { name = name };
			if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) { var s = ScriptableObject.CreateInstance(type); s.name = name; return s; }
			return null;
		}
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type type)
		{
			var dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new Object[0];
			return Directory.GetFiles(dir).Select(Path.GetFileNameWithoutExtension).Distinct()
				.Select(n => Load(Path.Combine(path, n), type)).Where(o => o != null).ToArray();
		}
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		/// <summary>
		/// The asset is loaded before the request is returned, where Unity loads it over later
		/// frames.
		/// </summary>
		public static ResourceRequest LoadAsync(string path, Type type) { return new ResourceRequest { asset = Load(path, type) }; }
		/// <summary>
		/// Frees nothing here.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Object.FindObjectsOfType<T>(); }
		public static Object[] FindObjectsOfTypeAll(Type type) { return Object.FindObjectsOfType(type); }
	}

	/// <summary>An asset bundle: the stand-in's bundles hold no art, so every asset asked of them is a blank placeholder (or a prefab from Resources/ of that name).</summary>
	public class AssetBundle : Object
	{
		readonly string[] assetNames;
		internal AssetBundle(string name, string[] assetNames) { this.name = name; this.assetNames = assetNames ?? new string[0]; }
		internal static AssetBundle FromBytes(string name, byte[] data)
		{
			var text = data == null ? "" : System.Text.Encoding.UTF8.GetString(data);
			return new AssetBundle(name, text.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries));
		}
		public string[] GetAllAssetNames() { return assetNames; }
		/// <summary>
		/// A bundle with no listed names claims every name, where Unity returns false for a name
		/// not in the bundle.
		/// </summary>
		public bool Contains(string name) { return assetNames.Length == 0 || assetNames.Any(n => n == name || Path.GetFileNameWithoutExtension(n) == name); }
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object LoadAsset(string name, Type type)
		{
			if (type == typeof(AssetBundleManifest)) return new AssetBundleManifest(assetNames) { name = name };
			// A name the bundle does not hold still yields an asset or a placeholder, where Unity
			// returns null.
			return Resources.Load(Path.GetFileNameWithoutExtension(name), type) ?? Resources.Placeholder(type == typeof(Object) ? typeof(Texture2D) : type, Path.GetFileNameWithoutExtension(name));
		}
		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest { asset = LoadAsset(name, type) }; }
		public T[] LoadAllAssets<T>() where T : Object { return assetNames.Select(n => LoadAsset<T>(n)).Where(a => a != null).ToArray(); }
		public void Unload(bool unloadAllLoadedObjects) { destroyed = true; }
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { return new AssetBundleCreateRequest { assetBundle = FromBytes("bundle", binary) }; }
	}
	public class AssetBundleRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}
	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}
	/// <summary>The bundles' manifest: the manifest bundle's file lists the bundles, one a line.</summary>
	public class AssetBundleManifest : Object
	{
		readonly string[] bundles;
		internal AssetBundleManifest(string[] bundles = null) { this.bundles = bundles ?? new string[0]; }
		public string[] GetAllAssetBundles() { return bundles; }
		public Hash128 GetAssetBundleHash(string assetBundleName) { return Hash128.Parse(assetBundleName); }
		/// <summary>
		/// Always empty, where Unity lists the bundles this one depends on.
		/// </summary>
		public string[] GetAllDependencies(string assetBundleName) { return new string[0]; }
	}
}
