// Stand-in for the Unity engine: Time, Application, Debug, Screen, Input and the other static services, with the enums they use.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}

	public static class Time
	{
		static float scaled, unscaled, delta;
		public static float timeScale { get; set; } = 1f;
		public static float time { get { return scaled; } }
		public static float deltaTime { get { return delta * timeScale; } }
		public static float unscaledTime { get { return unscaled; } }
		/// <summary>
		/// Like unscaledTime, this moves only when Advance is called, whereas Unity reads the real
		/// clock, so here it stays still between frames.
		/// </summary>
		public static float realtimeSinceStartup { get { return unscaled; } }
		public static int frameCount { get { return Engine.Frame; } }
		/// <summary>
		/// Setting this changes nothing here; in Unity a nonzero value makes game time step at that
		/// fixed rate.
		/// </summary>
		public static int captureFramerate { get; set; }
		internal static void Advance(float step)
		{
			delta = step;
			unscaled += step;
			scaled += step * timeScale;
		}
		internal static void Reset() { scaled = unscaled = delta = 0; timeScale = 1; }
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

		/// <summary>The folder under which the stand-in keeps the player's files (dataPath, persistentDataPath ...); the host may set it.</summary>
		public static string Root = Path.Combine(Directory.GetCurrentDirectory(), "player-data");
		static string Dir(string name) { var p = Path.Combine(Root, name); Directory.CreateDirectory(p); return p; }
		public static string dataPath { get { return Dir("Data"); } }
		public static string persistentDataPath { get { return Dir("Persistent"); } }
		public static string streamingAssetsPath { get { return Dir("StreamingAssets"); } }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Always true here, whereas Unity gives false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static bool isShowingSplashScreen { get { return false; } }
		public static string version { get; set; } = "1.0";
		public static string identifier { get; set; } = "com.example.game";
		public static string loadedLevelName { get { return SceneManagement.SceneManager.GetActiveScene().name; } }
		/// <summary>
		/// Only logs the address here; Unity opens it with the system's browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
		public static bool Quitting { get; private set; }
		/// <summary>
		/// Only sets Quitting and logs; Unity shuts a built player down.
		/// </summary>
		public static void Quit() { Quitting = true; Debug.Log("[Application] Quit"); }
		/// <summary>
		/// Only logs here; Unity writes a screenshot file.
		/// </summary>
		public static void CaptureScreenshot(string filename) { Debug.Log("[Application] CaptureScreenshot " + filename); }
	}

	public static class Debug
	{
		/// <summary>Where the stand-in writes the log; null writes nothing.</summary>
		public static TextWriter Output = Console.Error;
		static void Write(LogType type, object message)
		{
			var text = message == null ? "Null" : message.ToString();
			if (Output != null) Output.WriteLine(type == LogType.Log ? text : type + ": " + text);
			// The log event always gets an empty stack trace here; Unity normally passes the
			// caller's stack trace.
			Application.RaiseLog(text, "", type);
		}
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }
		public static void LogError(object message, Object context) { Write(LogType.Error, message); }
		public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
		public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }
		public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
		/// <summary>
		/// The Draw methods draw nothing here; Unity draws these lines in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static float dpi { get; set; } = 160;
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
	}
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, Mouse0 = 323, Mouse1, Mouse2 }

	/// <summary>Input from the host: the stand-in has no device, so these hold what the host or a test sets.</summary>
	public static class Input
	{
		public static Vector3 mousePosition { get; set; }
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		/// <summary>
		/// Counts keys only; Unity's anyKeyDown is also true on the frame a mouse button is
		/// pressed.
		/// </summary>
		public static bool anyKeyDown { get { return keysDown.Count > 0; } }
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static readonly HashSet<int> mouseButtonsDown = new HashSet<int>();
		public static readonly HashSet<int> mouseButtonsUp = new HashSet<int>();
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return mouseButtonsDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return mouseButtonsUp.Contains(button); }
	}

	public enum EventType { MouseDown = 0, MouseUp = 1, MouseDrag = 3, KeyDown = 4, KeyUp = 5, Repaint = 7, Layout = 8, Used = 12 }
	/// <summary>The GUI event that OnGUI reads; the host sets Event.current (a key press), which the next frame's OnGUI sees once.</summary>
	public sealed class Event
	{
		public static Event current { get; set; }
		public EventType type { get; set; }
		public KeyCode keyCode { get; set; }
		public char character { get; set; }
		public Vector2 mousePosition { get; set; }
		public bool isKey { get { return type == EventType.KeyDown || type == EventType.KeyUp; } }
		public void Use() { type = EventType.Used; }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "StandIn"; } }
		public static string deviceName { get { return "StandIn"; } }
	}

	/// <summary>The download cache: the bundles WWW.LoadFromCacheOrDownload fetched, by the URL's file name and hash, listed in a file under Application.Root (they hold no art).</summary>
	public static class Caching
	{
		static string FilePath { get { return Path.Combine(Application.Root, "bundle-cache.txt"); } }
		static string Key(string url, Hash128 hash) { return Path.GetFileName(url) + "\t" + hash; }
		internal static void Add(string url, Hash128 hash) { if (!IsVersionCached(url, hash)) File.AppendAllLines(FilePath, new[] { Key(url, hash) }); }
		/// <summary>
		/// Fixed at zero here, where Unity reports the bytes the cache takes.
		/// </summary>
		public static long spaceOccupied { get { return 0; } }
		public static long spaceFree { get { return maximumAvailableDiskSpace; } }
		public static long maximumAvailableDiskSpace { get; set; } = 4L << 30;
		/// <summary>
		/// Always false here; Unity checks the cache for that version.
		/// </summary>
		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool IsVersionCached(string url, Hash128 hash) { return File.Exists(FilePath) && Array.IndexOf(File.ReadAllLines(FilePath), Key(url, hash)) >= 0; }
		public static bool CleanCache() { File.Delete(FilePath); return true; }
		public static bool ready { get { return true; } }
	}

	public struct Hash128
	{
		readonly string text;
		Hash128(string text) { this.text = text; }
		public static Hash128 Parse(string hashString) { return new Hash128(hashString); }
		public bool isValid { get { return !string.IsNullOrEmpty(text); } }
		public override string ToString() { return text ?? "00000000000000000000000000000000"; }
	}

	public static class Profiler
	{
		public static bool enabled { get; set; }
		public static string logFile { get; set; }
	}



	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}
}
