// Stand-in for the engine add-ons the scripts use: LeanTween (tweens run on the stand-in's frames), a few Spine runtime names, UnityStandardAssets' BlurOptimized.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeOutBack, easeInBack, punch, once, clamp, pingPong, loop }

public class LTDescr
{
	static int nextId;
	internal GameObject target;
	internal float from, to, time, passed;
	internal Vector3 fromV, toV;
	internal Action<float> applyFloat;
	internal Action<Vector3> applyVector;
	internal LeanTweenType ease = LeanTweenType.linear;
	Action<float> onUpdateFloat;
	Action<Vector3> onUpdateVector;
	internal Action onCompleteAction;
	internal Action<object> onCompleteObject;
	internal object onCompleteParam;
	public int uniqueId { get; } = ++nextId;
	public int id { get { return uniqueId; } }
	public Action onComplete { get { return onCompleteAction; } set { onCompleteAction = value; } }
	public LTDescr setOnUpdate(Action<float> onUpdate) { onUpdateFloat = onUpdate; return this; }
	public LTDescr setOnUpdate(Action<Vector3> onUpdate, object onUpdateParam) { onUpdateVector = onUpdate; return this; }
	public LTDescr setOnUpdate(Action<Vector3> onUpdate) { onUpdateVector = onUpdate; return this; }
	public LTDescr setOnComplete(Action onComplete) { onCompleteAction = onComplete; return this; }
	public LTDescr setOnComplete(Action<object> onComplete, object param) { onCompleteObject = onComplete; onCompleteParam = param; return this; }
	public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }

	static float Ease(LeanTweenType type, float t)
	{
		switch (type)
		{
			case LeanTweenType.easeInQuad: return t * t;
			case LeanTweenType.easeOutQuad: return t * (2 - t);
			case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2 * t * t : -1 + (4 - 2 * t) * t;
			case LeanTweenType.easeInCubic: return t * t * t;
			case LeanTweenType.easeOutCubic: { var u = t - 1; return u * u * u + 1; }
			case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : (t - 1) * (2 * t - 2) * (2 * t - 2) + 1;
			case LeanTweenType.easeOutBack: { const float s = 1.70158f; var u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
			case LeanTweenType.easeInBack: { const float s = 1.70158f; return t * t * ((s + 1) * t - s); }
			// punch, once, clamp, pingPong, loop and notUsed fall here and run linear, where
			// LeanTween gives punch its own shaking curve.
			default: return t;
		}
	}
	/// <summary>Advances the tween; true once it has finished.</summary>
	internal bool Step(float dt)
	{
		if (target == null) return true;
		passed += dt;
		if (passed < 0) return false;
		float k = time <= 0 ? 1 : Mathf.Clamp01(passed / time);
		float e = Ease(ease, k);
		if (applyVector != null || onUpdateVector != null)
		{
			var v = fromV + (toV - fromV) * e;
			applyVector?.Invoke(v);
			onUpdateVector?.Invoke(v);
		}
		else
		{
			var f = from + (to - from) * e;
			applyFloat?.Invoke(f);
			onUpdateFloat?.Invoke(f);
		}
		if (k < 1) return false;
		onCompleteAction?.Invoke();
		onCompleteObject?.Invoke(onCompleteParam);
		return true;
	}
}

public static class LeanTween
{
	static readonly List<LTDescr> tweens = new List<LTDescr>();
	static bool hooked;
	static LTDescr Add(LTDescr d)
	{
		if (!hooked) { hooked = true; Engine.FrameEnded += Update; }
		tweens.Add(d);
		return d;
	}
	static void Update()
	{
		foreach (var t in tweens.ToArray())
			if (tweens.Contains(t) && t.Step(Time.deltaTime)) tweens.Remove(t);
	}
	public static LTDescr value(GameObject gameObject, float from, float to, float time) { return Add(new LTDescr { target = gameObject, from = from, to = to, time = time }); }
	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) { return value(gameObject, from, to, time).setOnUpdate(callOnUpdate); }
	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		var t = gameObject.transform;
		return Add(new LTDescr { target = gameObject, fromV = t.position, toV = to, time = time, applyVector = v => t.position = v });
	}
	public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
	{
		var t = gameObject.transform;
		return Add(new LTDescr { target = gameObject, fromV = t.localPosition, toV = to, time = time, applyVector = v => t.localPosition = v });
	}
	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		var t = gameObject.transform;
		return Add(new LTDescr { target = gameObject, fromV = t.localScale, toV = to, time = time, applyVector = v => t.localScale = v });
	}
	public static LTDescr rotateZ(GameObject gameObject, float to, float time)
	{
		var t = gameObject.transform;
		var start = t.localEulerAngles;
		return Add(new LTDescr { target = gameObject, from = start.z, to = to, time = time, applyFloat = z => t.localEulerAngles = new Vector3(start.x, start.y, z) });
	}
	public static void cancel(GameObject gameObject) { tweens.RemoveAll(t => t.target == gameObject); }
	public static void cancel(int uniqueId) { tweens.RemoveAll(t => t.uniqueId == uniqueId); }
	/// <summary>
	/// gameObject is ignored and any tween with this id is cancelled, where LeanTween also checks
	/// that the tween belongs to that object.
	/// </summary>
	public static void cancel(GameObject gameObject, int uniqueId) { tweens.RemoveAll(t => t.uniqueId == uniqueId); }
}

public class LTSpline
{
	readonly Vector3[] pts;
	/// <summary>A Catmull-Rom path through the points; the first and last points are control points only.</summary>
	public LTSpline(params Vector3[] pts) { this.pts = pts; }
	public Vector3 point(float ratio)
	{
		int sections = pts.Length - 3;
		if (sections < 1) return pts.Length > 0 ? pts[Math.Min(1, pts.Length - 1)] : Vector3.zero;
		ratio = Mathf.Clamp01(ratio);
		int i = Math.Min((int)Math.Floor(ratio * sections), sections - 1);
		float u = ratio * sections - i;
		Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}
}

namespace Spine
{
	/// <summary>
	/// Empty: none of the Spine runtime's animation state is here.
	/// </summary>
	public class AnimationState { }
}

namespace UnityStandardAssets.ImageEffects
{
	/// <summary>
	/// Only holds the settings and blurs nothing, where the image effect blurs the camera's output.
	/// </summary>
	public class BlurOptimized : MonoBehaviour
	{
		public int downsample = 1;
		public float blurSize = 3.0f;
		public int blurIterations = 2;
	}
}
