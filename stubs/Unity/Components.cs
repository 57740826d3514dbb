// Stand-in for the Unity engine: the rendering, camera, canvas, animation, audio, particle and physics components. They hold their values and draw, play or simulate nothing; renderers are visible where a camera's view meets them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		/// <summary>Whether an active camera saw it at the last frame (Engine.RunFrame), as the engine's rendering tells.</summary>
		public bool isVisible { get; internal set; }
		/// <summary>
		/// Returns the shared material itself, creating a blank one when none is set, where Unity
		/// gives the renderer its own copy of the shared material.
		/// </summary>
		public Material material { get { return sharedMaterial ?? (sharedMaterial = new Material((Shader)null)); } set { sharedMaterial = value; } }
		public Material sharedMaterial { get; set; }
		/// <summary>
		/// Holds one material only: the getter wraps material and the setter keeps the first entry,
		/// where Unity supports several.
		/// </summary>
		public Material[] materials { get { return new[] { material }; } set { if (value != null && value.Length > 0) material = value[0]; } }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get { return SortingLayer.IDToName(sortingLayerID); } set { sortingLayerID = SortingLayer.NameToID(value); } }
		public int sortingOrder { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(LocalSize, transform.lossyScale)); } }
		internal virtual Vector3 LocalSize { get { return Vector3.zero; } }
	}
	public struct SortingLayer
	{
		static readonly List<string> names = new List<string> { "Default" };
		public static int NameToID(string name) { if (name == null) return 0; var i = names.IndexOf(name); if (i < 0) { names.Add(name); i = names.Count - 1; } return i; }
		public static string IDToName(int id) { return id >= 0 && id < names.Count ? names[id] : "Default"; }
	}
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public Vector2 size { get; set; } = Vector2.one;
		internal override Vector3 LocalSize { get { return sprite == null ? Vector3.zero : sprite.bounds.size; } }
	}
	public sealed class TrailRenderer : Renderer
	{
		public float time { get; set; }
		public float startWidth { get; set; }
		public float endWidth { get; set; }
		public float widthMultiplier { get; set; } = 1;
		public void Clear() { }
	}
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public int fontSize { get; set; }
		public float lineSpacing { get; set; } = 1;
		public FontStyle fontStyle { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
	}

	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public sealed class Camera : Behaviour
	{
		/// <summary>
		/// Falls back to any active camera when none is tagged MainCamera, where Unity returns
		/// null.
		/// </summary>
		public static Camera main { get { return allCameras.FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")) ?? allCameras.FirstOrDefault(); } }
		/// <summary>
		/// Same as main here, where Unity gives the camera now rendering and null between renders.
		/// </summary>
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray(); } }
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		/// <summary>
		/// The setter ignores its value, so aspect always follows the screen's width over height
		/// (1920 by 1080 gives about 1.78), where Unity lets it be set.
		/// </summary>
		public float aspect { get { return (float)Screen.width / Screen.height; } set { } }
		public float depth { get; set; }
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public int cullingMask { get; set; } = -1;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		/// <summary>
		/// Always treated as orthographic and spanning the full screen, ignoring orthographic, rect
		/// and targetTexture, where Unity uses a perspective projection for a perspective camera.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			var h = orthographicSize; var w = h * aspect;
			return transform.TransformPoint(new Vector3((p.x - 0.5f) * 2 * w, (p.y - 0.5f) * 2 * h, p.z));
		}
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			var l = transform.InverseTransformPoint(p);
			var h = orthographicSize; var w = h * aspect;
			return new Vector3(l.x / (2 * w) + 0.5f, l.y / (2 * h) + 0.5f, l.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }
		/// <summary>
		/// Draws nothing.
		/// </summary>
		public void Render() { }
		/// <summary>Whether the bounds meet the camera's view: its position ± orthographicSize × aspect across, ± orthographicSize up.</summary>
		internal bool Sees(Bounds b)
		{
			var p = transform.position;
			float h = orthographicSize, w = h * aspect;
			return b.max.x >= p.x - w && b.min.x <= p.x + w && b.max.y >= p.y - h && b.min.y <= p.y + h;
		}
	}
	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
	public sealed class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public bool overrideSorting { get; set; }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get { return SortingLayer.IDToName(sortingLayerID); } set { sortingLayerID = SortingLayer.NameToID(value); } }
		public static void ForceUpdateCanvases() { }
	}
	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}
	public interface ICanvasRaycastFilter { bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera); }

	public struct AnimatorStateInfo
	{
		internal int hash;
		internal float normalized, len;
		internal bool loop;
		public float normalizedTime { get { return normalized; } }
		public float length { get { return len; } }
		public int nameHash { get { return hash; } }
		public float speed { get { return 1f; } }
		public bool IsName(string name) { return Animator.StringToHash(name) == hash || Animator.StringToHash(name.Substring(name.LastIndexOf('.') + 1)) == hash; }
	}
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
	public sealed class AnimatorControllerParameter
	{
		public string name { get; set; }
		public int nameHash { get { return Animator.StringToHash(name); } }
		public AnimatorControllerParameterType type { get; set; }
	}
	/// <summary>Holds parameters and the state asked to play; its states last one second of game time and then hold.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> values = new Dictionary<int, object>();
		readonly List<AnimatorControllerParameter> parameterList = new List<AnimatorControllerParameter>();
		int stateHash;
		float stateStart;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool isInitialized { get { return runtimeAnimatorController != null; } }
		public AnimatorControllerParameter[] parameters { get { return parameterList.ToArray(); } }
		public static int StringToHash(string name) { unchecked { int h = 17; foreach (var c in name ?? "") h = h * 31 + c; return h; } }
		void Param(string name, AnimatorControllerParameterType type)
		{
			if (!parameterList.Any(p => p.name == name)) parameterList.Add(new AnimatorControllerParameter { name = name, type = type });
		}
		public void SetTrigger(string name) { Param(name, AnimatorControllerParameterType.Trigger); values[StringToHash(name)] = true; PlayClipOf(name); }
		public void SetTrigger(int id) { values[id] = true; }
		public void ResetTrigger(string name) { values[StringToHash(name)] = false; }
		public void ResetTrigger(int id) { values[id] = false; }
		public void SetBool(string name, bool value) { Param(name, AnimatorControllerParameterType.Bool); values[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { values[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { object v; return values.TryGetValue(id, out v) && (bool)v; }
		public void SetFloat(string name, float value) { Param(name, AnimatorControllerParameterType.Float); values[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { values[id] = value; }
		public float GetFloat(string name) { object v; return values.TryGetValue(StringToHash(name), out v) ? (float)v : 0; }
		public void SetInteger(string name, int value) { Param(name, AnimatorControllerParameterType.Int); values[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { values[id] = value; }
		public void Play(string stateName) { Play(StringToHash(stateName), -1, 0); }
		public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, 0); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
		public void Play(int stateNameHash, int layer, float normalizedTime) { stateHash = stateNameHash; stateStart = Time.time - normalizedTime; }
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo { hash = stateHash, normalized = (Time.time - stateStart) * speed, len = 1f };
		}
		public T GetBehaviour<T>() where T : StateMachineBehaviour { return GetBehaviours<T>().FirstOrDefault(); }
		/// <summary>
		/// Always empty, where Unity returns the controller's StateMachineBehaviours of that type.
		/// </summary>
		public T[] GetBehaviours<T>() where T : StateMachineBehaviour { return new T[0]; }
		public void Rebind() { values.Clear(); }
		/// <summary>
		/// Advances nothing, where Unity evaluates the animator by deltaTime.
		/// </summary>
		public void Update(float deltaTime) { }
		public void Stop() { }
		float clipTime;
		int tickedFrame = -1, clipIndex;
		bool triggered;
		/// <summary>A trigger starts the controller's clip whose name ends with the trigger's name, if it has one.</summary>
		void PlayClipOf(string trigger)
		{
			int i = runtimeAnimatorController == null ? -1 : System.Array.FindIndex(runtimeAnimatorController.animationClips, c => c.name != null && c.name.EndsWith(trigger));
			if (i >= 0) { clipIndex = i; clipTime = 0; triggered = true; }
		}
		/// <summary>The engine's step: an active animator plays its controller's first clip (the default state) once from when it became active, or the clip a trigger started, raising the clip's events on its object as their times pass.</summary>
		internal void Tick(float deltaTime)
		{
			var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
			if (clips == null || clips.Length == 0) return;
			if (tickedFrame != Engine.Frame - 1 && !triggered) { clipTime = 0; clipIndex = 0; }
			triggered = false;
			tickedFrame = Engine.Frame;
			float from = clipTime;
			clipTime += deltaTime * speed;
			foreach (var e in clips[clipIndex].events)
				if (e.time >= from && e.time < clipTime) gameObject.SendMessage(e.functionName, string.IsNullOrEmpty(e.stringParameter) ? (object)e.intParameter : e.stringParameter, SendMessageOptions.DontRequireReceiver);
		}
	}
	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
	public sealed class AnimationState
	{
		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float speed { get; set; } = 1f;
		public float length { get { return clip == null ? 0 : clip.length; } }
		public WrapMode wrapMode { get; set; }
		public bool enabled { get; set; }
		public float weight { get; set; }
	}
	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;
		float playStart;
		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationState this[string name] { get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; } }
		public AnimationClip GetClip(string name) { var s = this[name]; return s != null ? s.clip : null; }
		public bool Play() { return Play(clip != null ? clip.name : states.Keys.FirstOrDefault()); }
		/// <summary>
		/// Any non-null name is accepted and returns true, where Unity returns false for an
		/// animation it cannot play.
		/// </summary>
		public bool Play(string animation) { if (animation == null) return false; playing = animation; playStart = Time.time; return true; }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public bool isPlaying { get { return playing != null && Time.time - playStart < ClipLength(playing); } }
		public bool IsPlaying(string name) { return playing == name && isPlaying; }
		float ClipLength(string name) { var s = this[name]; return s != null && s.clip != null ? s.clip.length : clip != null && clip.name == name ? clip.length : 0; }
		public void Stop() { playing = null; }
		public void Stop(string name) { if (playing == name) playing = null; }
		public void Sample() { }
		public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }
	}
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerPause { get; set; }
		public int priority { get; set; } = 128;
		public float time { get; set; }
		float startedAt = -1;
		public bool isPlaying { get { return startedAt >= 0 && (loop || clip == null || Time.unscaledTime - startedAt < clip.length); } }
		public void Play() { startedAt = Time.unscaledTime; }
		/// <summary>
		/// This overload and PlayDelayed ignore the delay and count playback from now, where Unity
		/// starts after the delay.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		/// <summary>
		/// Plays nothing and leaves isPlaying unchanged, where Unity plays the clip once alongside
		/// the source.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { startedAt = -1; }
		/// <summary>
		/// Pause and UnPause do nothing, so isPlaying stays true while paused, where Unity reports
		/// false.
		/// </summary>
		public void Pause() { }
		public void UnPause() { }
	}
	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
	public enum ParticleSystemRenderMode { Billboard, Stretch, HorizontalBillboard, VerticalBillboard, Mesh, None }
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
			public float startSize { get; set; }
			public Color32 startColor { get; set; }
			public float rotation { get; set; }
		}
		public struct MinMaxCurve
		{
			public float constant { get; set; }
			public MinMaxCurve(float constant) { this.constant = constant; }
			public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
		}
		public struct MinMaxGradient
		{
			public Color color { get; set; }
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
		}
		public class ShapeModule { public float radius { get; set; } = 1; public float angle { get; set; } public bool enabled { get; set; } = true; }
		public class EmissionModule { public bool enabled { get; set; } = true; public MinMaxCurve rateOverTime { get; set; } public float rateOverTimeMultiplier { get; set; } }
		public class MainModule
		{
			public MinMaxCurve startSize { get; set; } = 1f;
			public MinMaxCurve startLifetime { get; set; } = 1f;
			public MinMaxCurve startSpeed { get; set; } = 1f;
			public MinMaxCurve startRotation { get; set; }
			public MinMaxGradient startColor { get; set; } = Color.white;
			public float duration { get; set; } = 1f;
			public bool loop { get; set; }
			public int maxParticles { get; set; } = 1000;
		}
		public class SizeOverLifetimeModule { public bool enabled { get; set; } public MinMaxCurve size { get; set; } public float xMultiplier { get; set; } = 1; public float yMultiplier { get; set; } = 1; }
		public class ColorOverLifetimeModule { public bool enabled { get; set; } }
		readonly List<Particle> particles = new List<Particle>();
		bool playing;
		public ShapeModule shape { get; } = new ShapeModule();
		public EmissionModule emission { get; } = new EmissionModule();
		public MainModule main { get; } = new MainModule();
		public SizeOverLifetimeModule sizeOverLifetime { get; } = new SizeOverLifetimeModule();
		public bool isPlaying { get { return playing; } }
		public bool isStopped { get { return !playing; } }
		public int particleCount { get { return particles.Count; } }
		public float time { get; set; }
		public float duration { get { return main.duration; } }
		public bool loop { get { return main.loop; } set { main.loop = value; } }
		public float emissionRate { get; set; }
		public bool enableEmission { get { return emission.enabled; } set { emission.enabled = value; } }
		public float startRotation { get; set; }
		public float startSize { get; set; } = 1;
		public float startLifetime { get; set; } = 1;
		public float startSpeed { get; set; } = 1;
		public Color startColor { get; set; } = Color.white;
		public void Play() { Play(true); }
		public void Play(bool withChildren) { playing = true; }
		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { playing = false; }
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { playing = false; if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) particles.Clear(); }
		/// <summary>
		/// Pausing does nothing here and playing stays as it was.
		/// </summary>
		public void Pause() { }
		public void Clear() { particles.Clear(); }
		public void Clear(bool withChildren) { particles.Clear(); }
		/// <summary>
		/// No simulation: particles are never moved, aged or removed except by Clear, SetParticles
		/// or a stop that clears, where Unity advances the system by t.
		/// </summary>
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
		public bool IsAlive() { return playing || particles.Count > 0; }
		public bool IsAlive(bool withChildren) { return IsAlive(); }
		public void Emit(int count) { for (int i = 0; i < count; i++) particles.Add(new Particle { position = transform.position, remainingLifetime = startLifetime, startLifetime = startLifetime, startSize = startSize }); }
		public int GetParticles(Particle[] output) { int n = Math.Min(output.Length, particles.Count); for (int i = 0; i < n; i++) output[i] = particles[i]; return n; }
		public void SetParticles(Particle[] input, int size) { particles.Clear(); particles.AddRange(input.Take(size)); }
	}
	public sealed class ParticleSystemRenderer : Renderer
	{
		public ParticleSystemRenderMode renderMode { get; set; }
		public Mesh mesh { get; set; }
		public Vector3 flip { get; set; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger { get; set; }
		public Vector2 offset { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, Vector3.Scale(LocalSize, transform.lossyScale)); } }
		internal virtual Vector3 LocalSize { get { return Vector3.zero; } }
	}
	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		internal override Vector3 LocalSize { get { return size; } }
	}
	public sealed class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override Vector3 LocalSize { get { return Vector3.one * radius * 2; } }
	}
	public class Collider : Component { public bool enabled { get; set; } = true; public bool isTrigger { get; set; } }
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		/// <summary>
		/// A plain value not tied to the transform, where Unity's Rigidbody.position reads and
		/// moves the body.
		/// </summary>
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; }
		/// <summary>
		/// Moves the transform at once, where Unity moves the body at the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }
	}
	public class Joint : Component { public Rigidbody connectedBody { get; set; } }
	public sealed class Light : Behaviour { public Color color { get; set; } = Color.white; public float intensity { get; set; } = 1; }
}
