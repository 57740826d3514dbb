// Stand-in for the Unity engine: WWW and WWWForm doing real HTTP (System.Net.Http; file:// reads the file), and PlayerPrefs kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public Dictionary<string, string> headers { get; } = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public byte[] data
		{
			get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
		}
	}

	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
		readonly Task task;
		byte[] body;
		string failure;
		Dictionary<string, string> headersIn = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, postData, headers, null) { }
		/// <param name="fetched">Called once the answer is in without error, before the request counts as done.</param>
		WWW(string url, byte[] postData, Dictionary<string, string> headers, Action fetched)
		{
			this.url = url;
			Interlocked.Increment(ref inFlight);
			task = Task.Run(() => Fetch(url, postData, headers)).ContinueWith(t =>
			{
				if (fetched != null && failure == null) fetched();
				Interlocked.Decrement(ref inFlight);
			});
		}

		static int inFlight;
		/// <summary>Stand-in only: how many requests have not been answered yet (a host waits for them).</summary>
		public static int InFlight { get { return inFlight; } }

		async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				if (url.StartsWith("file://"))
				{
					var path = Uri.UnescapeDataString(url.Substring(7));
					if (File.Exists(path)) body = File.ReadAllBytes(path); else failure = "Couldn't open file " + path;
					return;
				}
				var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null)
				{
					req.Content = new ByteArrayContent(postData);
					string type;
					req.Content.Headers.TryAddWithoutValidation("Content-Type", headers != null && headers.TryGetValue("Content-Type", out type) ? type : "application/x-www-form-urlencoded");
				}
				if (headers != null)
					foreach (var h in headers.Where(h => h.Key != "Content-Type")) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
				using (var resp = await client.SendAsync(req).ConfigureAwait(false))
				{
					body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					var map = new Dictionary<string, string> { { "STATUS", "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase } };
					foreach (var h in resp.Headers.Concat(resp.Content.Headers)) map[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
					headersIn = map;
					if (!resp.IsSuccessStatusCode) failure = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e) { failure = e.GetBaseException().Message; }
		}

		public string url { get; private set; }
		public bool isDone { get { return task.IsCompleted; } }
		public override bool keepWaiting { get { return !isDone; } }
		/// <summary>
		/// Progress is only ever 0 or 1 in this stub, unlike Unity, which reports the fraction
		/// downloaded so far.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		void Wait() { task.Wait(); }
		public string error { get { Wait(); return failure; } }
		public byte[] bytes { get { Wait(); return body ?? new byte[0]; } }
		public int bytesDownloaded { get { return isDone && body != null ? body.Length : 0; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Dictionary<string, string> responseHeaders { get { return isDone ? headersIn : new Dictionary<string, string>(); } }
		public Texture2D texture { get { Wait(); var t = new Texture2D(1, 1); t.LoadImage(body); return t; } }
		public AssetBundle assetBundle { get { Wait(); return failure == null ? AssetBundle.FromBytes(Path.GetFileName(url), body) : null; } }
		/// <summary>
		/// This stub returns an empty clip named by the URL without waiting for or decoding the
		/// download, unlike Unity, which builds the clip from the fetched audio.
		/// </summary>
		public AudioClip GetAudioClip() { return new AudioClip { name = url }; }
		/// <summary>
		/// Dispose does nothing in this stub, unlike Unity, where it aborts a running download and
		/// frees its data.
		/// </summary>
		public void Dispose() { }

		/// <summary>
		/// The version is ignored and nothing is cached by this overload in this stub, unlike
		/// Unity, which serves a cached bundle of that version without downloading it again.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
		/// <summary>The bundle at the URL; once fetched, the download cache holds it (Caching).</summary>
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash) { return new WWW(url, null, null, () => Caching.Add(url, hash)); }
		/// <summary>
		/// The hash and crc are ignored and nothing is cached here, unlike Unity, which checks the
		/// crc and keeps the bundle in its cache.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc) { return new WWW(url); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
	}

	/// <summary>PlayerPrefs kept in a file (Application.Root/prefs.txt), one key a line.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string FilePath { get { return Path.Combine(Application.Root, "prefs.txt"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						var i = line.IndexOf('\t');
						if (i > 0) values[Unescape(line.Substring(0, i))] = Unescape(line.Substring(i + 1));
					}
				return values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				var c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
		/// <summary>Forgets what was read, so the next call reads the file again (after the host changes Application.Root).</summary>
		public static void Reload() { values = null; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString(System.Globalization.CultureInfo.InvariantCulture); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string v; return Values.TryGetValue(key, out v) ? v : defaultValue; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { string v; int i; return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0); }
		public static float GetFloat(string key, float defaultValue) { string v; float f; return Values.TryGetValue(key, out v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out f) ? f : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }
		public static void Save()
		{
			Directory.CreateDirectory(Application.Root);
			File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
		}
	}

	/// <summary>The immediate-mode GUI: the stand-in draws nothing; a button is pressed only when the host names it in Pressed.</summary>
	public static class GUI
	{
		/// <summary>The label of the button a user presses: the next Button drawn with that label returns true, once.</summary>
		public static string Pressed;
		public static Color color { get; set; } = Color.white;
		public static GUISkin skin { get; set; } = new GUISkin();
		public static int depth { get; set; }
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static bool Button(Rect position, string text) { if (text == null || text != Pressed) return false; Pressed = null; return true; }
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }
		/// <summary>
		/// Text fields hand back the text unchanged in this stub, unlike Unity, which returns what
		/// the user typed.
		/// </summary>
		public static string TextField(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
		public delegate void WindowFunction(int id);
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { func(id); return clientRect; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, GUIStyle horizontalScrollbar, GUIStyle verticalScrollbar) { return scrollPosition; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
		public static void EndScrollView() { }
	}
	public class GUISkin : ScriptableObject
	{
		public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();
		public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
	}
	public class GUIStyle
	{
		public GUIStyle() { }
		/// <summary>
		/// Only fontSize and alignment are copied in this stub, unlike Unity, which copies every
		/// setting of the other style.
		/// </summary>
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; alignment = other.alignment; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public float fixedHeight { get; set; }
		public float fixedWidth { get; set; }
	}
	public class GUIStyleState { public Color textColor { get; set; } public Texture2D background { get; set; } }
}
