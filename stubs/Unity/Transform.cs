// Stand-in for the Unity engine: Transform and RectTransform, the object tree with positions, rotations and scales.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentField;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPos;
		Quaternion localRot = Quaternion.identity;
		Vector3 localScl = Vector3.one;

		public bool hasChanged { get; set; }

		internal void BecomeRect(GameObject go)
		{
			var rect = new RectTransform();
			rect.localPos = localPos; rect.localRot = localRot; rect.localScl = localScl;
			rect.parentField = parentField;
			rect.children.AddRange(children);
			foreach (var c in children) c.parentField = rect;
			if (parentField != null) parentField.children[parentField.children.IndexOf(this)] = rect;
			go.components[go.components.IndexOf(this)] = rect;
			rect.gameObjectField = go;
			rect.name = go.name;
			go.transformComponent = rect;
			destroyed = true;
		}

		public Transform parent
		{
			get { return parentField; }
			set { SetParent(value, true); }
		}
		public Transform root { get { var t = this; while (t.parentField != null) t = t.parentField; return t; } }
		public int childCount { get { return children.Count; } }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == this) return;
			if (ReferenceEquals(p, null) || p.destroyed) p = null;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scl = lossyScale;
			bool wasActive = gameObject.activeInHierarchy;
			if (parentField != null) parentField.children.Remove(this);
			parentField = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = pos; rotation = rot;
				var ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
			}
			bool nowActive = gameObject.activeInHierarchy;
			if (wasActive != nowActive) Engine.HierarchyActivationChanged(gameObject, nowActive);
		}
		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
			return children[index];
		}
		public int GetSiblingIndex() { return parentField == null ? Engine.RootIndex(this) : parentField.children.IndexOf(this); }
		public void SetSiblingIndex(int index)
		{
			// A root object keeps its order here, since the call returns at once; Unity reorders
			// root objects within their scene.
			if (parentField == null) return;
			var list = parentField.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (var part in n.Split('/'))
			{
				if (part == "") continue;
				if (part == "..") { t = t.parentField; if (t == null) return null; continue; }
				t = t.children.FirstOrDefault(c => !c.destroyed && c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Vector3 localPosition { get { return localPos; } set { localPos = value; hasChanged = true; } }
		public Quaternion localRotation { get { return localRot; } set { localRot = value; hasChanged = true; } }
		public Vector3 localScale { get { return localScl; } set { localScl = value; hasChanged = true; } }
		public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Vector3 position
		{
			get { return parentField == null ? localPos : parentField.TransformPoint(localPos); }
			set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentField == null ? localRot : parentField.rotation * localRot; }
			set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get { return parentField == null ? localScl : Vector3.Scale(parentField.lossyScale, localScl); }
		}
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			var s = lossyScale;
			var v = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
		}
		public Vector3 InverseTransformPoint(float x, float y, float z) { return InverseTransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.World ? translation : TransformDirection(translation); }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Translate(Vector3 translation, Transform relativeTo) { position += relativeTo == null ? translation : relativeTo.TransformDirection(translation); }
		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRot * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		/// <summary>
		/// The axis scaled by the angle is used as Euler angles, which equals Unity's turn about
		/// the axis only for a unit axis along x, y or z.
		/// </summary>
		public void Rotate(Vector3 axis, float angle, Space relativeTo) { Rotate(axis * angle, relativeTo); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }
	}

	public static class RectTransformUtility
	{
		// With no camera the screen point is taken as a world point (an overlay canvas).
		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			var world = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, 0));
			return rect.rect.Contains(rect.InverseTransformPoint(world));
		}
	}

	public sealed class RectTransform : Transform
	{
		public enum Edge { Left, Right, Top, Bottom }
		public enum Axis { Horizontal, Vertical }

		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		/// <summary>
		/// Read and written as the local x and y, whatever the anchors; in Unity this is the
		/// pivot's offset from the anchor reference point, which matches the local position only
		/// when that point sits on the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		Vector2 ParentSize { get { var p = parent as RectTransform; return p == null ? Vector2.zero : p.rect.size; } }
		public Rect rect
		{
			get
			{
				var size = sizeDelta + Vector2.Scale(anchorMax - anchorMin, ParentSize);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
		}
		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
		}
		public void GetWorldCorners(Vector3[] corners)
		{
			var r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
		}
		public void GetLocalCorners(Vector3[] corners)
		{
			var r = rect;
			corners[0] = new Vector3(r.xMin, r.yMin); corners[1] = new Vector3(r.xMin, r.yMax);
			corners[2] = new Vector3(r.xMax, r.yMax); corners[3] = new Vector3(r.xMax, r.yMin);
		}
		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			var s = sizeDelta; var ps = ParentSize;
			if (axis == Axis.Horizontal) s.x = size - (anchorMax.x - anchorMin.x) * ps.x;
			else s.y = size - (anchorMax.y - anchorMin.y) * ps.y;
			sizeDelta = s;
		}
		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			bool horizontal = edge == Edge.Left || edge == Edge.Right;
			bool far = edge == Edge.Right || edge == Edge.Top;
			float a = far ? 1 : 0;
			var min = anchorMin; var max = anchorMax; var s = sizeDelta; var p = anchoredPosition;
			if (horizontal) { min.x = max.x = a; s.x = size; p.x = far ? -inset - size * (1 - pivot.x) : inset + size * pivot.x; }
			else { min.y = max.y = a; s.y = size; p.y = far ? -inset - size * (1 - pivot.y) : inset + size * pivot.y; }
			anchorMin = min; anchorMax = max; sizeDelta = s; anchoredPosition = p;
		}
	}
}
