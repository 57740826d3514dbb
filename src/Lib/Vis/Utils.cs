using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using App.Map;

namespace Lib.Vis
{
    /// <summary>
    /// Helpers for drawing order, layers, colors, overlaps and eased values of scene objects
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Which renderers take part in a sorting call. With UseBottomFilter, renderers at or below
        /// BottomFilterValue are left out (fixed background parts, shadows).
        /// </summary>
        public class OrderFilter
        {
            public bool UseBottomFilter;
            public int BottomFilterValue;
        }

        private static bool Passes(Renderer ren, OrderFilter filter)
        {
            return filter == null || !filter.UseBottomFilter || ren.sortingOrder > filter.BottomFilterValue;
        }

        private static List<Renderer> FilteredRenderers(GameObject go, OrderFilter filter, bool ignoreNegative = false)
        {
            var result = new List<Renderer>();
            foreach (var ren in go.GetComponentsInChildren<Renderer>(true))
            {
                if (Passes(ren, filter) && (!ignoreNegative || ren.sortingOrder >= 0))
                    result.Add(ren);
            }
            return result;
        }

        public static bool IsPointerOverUIObject()
        {
            if (EventSystem.current == null)
                return false;
            var eventData = new PointerEventData(EventSystem.current);
            eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            var results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);
            return results.Count > 0;
        }

        /// <summary>
        /// Lowest (Key) and highest (Value) sorting order of the renderers under go; 0, 0 when
        /// there are none.
        /// </summary>
        public static KeyValuePair<int, int> SortingOrderOffsetLimits(GameObject go, OrderFilter filter = null)
        {
            return Limits(FilteredRenderers(go, filter));
        }

        private static KeyValuePair<int, int> Limits(List<Renderer> renderers)
        {
            if (renderers.Count == 0)
                return new KeyValuePair<int, int>(0, 0);
            int min = int.MaxValue;
            int max = int.MinValue;
            foreach (var ren in renderers)
            {
                min = Math.Min(min, ren.sortingOrder);
                max = Math.Max(max, ren.sortingOrder);
            }
            return new KeyValuePair<int, int>(min, max);
        }

        /// <summary>
        /// Adds offset to the sorting order of every renderer under go that passes the filter.
        /// </summary>
        public static void SetSortingOrderOffset(int offset, GameObject go, OrderFilter filter = null)
        {
            FilteredRenderers(go, filter).ForEach(x => x.sortingOrder += offset);
        }

        public static void SetSortingOrder(int order, GameObject go)
        {
            Array.ForEach(go.GetComponentsInChildren<Renderer>(true), x => x.sortingOrder = order);
        }

        /// <summary>
        /// Shifts the renderers of target so that its lowest order is one above the highest order
        /// of reference.
        /// </summary>
        public static void SetSortingOrderOffsetAbove(this GameObject reference, GameObject target, OrderFilter filter = null)
        {
            ShiftAbove(reference, target, filter, false);
        }

        /// <summary>
        /// Like SetSortingOrderOffsetAbove, but renderers with a negative order are neither
        /// measured nor moved.
        /// </summary>
        public static void SetSortingOrderOffsetAboveIgnoreNegative(GameObject reference, GameObject target, OrderFilter filter = null)
        {
            ShiftAbove(reference, target, filter, true);
        }

        private static void ShiftAbove(GameObject reference, GameObject target, OrderFilter filter, bool ignoreNegative)
        {
            var targetRenderers = FilteredRenderers(target, filter, ignoreNegative);
            if (targetRenderers.Count == 0)
                return;
            int offset = SortingOrderOffsetLimits(reference, filter).Value + 1 - Limits(targetRenderers).Key;
            targetRenderers.ForEach(x => x.sortingOrder += offset);
        }

        public static void SetLayer(GameObject go, string layerName)
        {
            Layers.SetLayer(go, LayerMask.NameToLayer(layerName));
        }

        public static void SetSortingLayer(GameObject go, string sortingLayerName)
        {
            Array.ForEach(go.GetComponentsInChildren<Renderer>(true), x => x.sortingLayerName = sortingLayerName);
        }

        /// <summary>
        /// Shows a canvas object in the world through camera at sortingOrder, or back on its
        /// parent canvas when show is false.
        /// </summary>
        public static void ShowInWorldSpace(GameObject go, bool show, Camera camera, int sortingOrder)
        {
            var canvas = go.GetComponent<Canvas>();
            if (canvas == null)
                canvas = go.AddComponent<Canvas>();
            canvas.renderMode = show ? RenderMode.WorldSpace : RenderMode.ScreenSpaceOverlay;
            canvas.worldCamera = camera;
            canvas.overrideSorting = show;
            canvas.sortingOrder = sortingOrder;
        }

        /// <summary>
        /// Sets the color of the sprites, texts and UI graphics of go, with its children when
        /// recursive is true (the inactive ones too when includeInactive is true).
        /// </summary>
        public static void SetColor(this GameObject go, Color color, bool recursive = false, bool includeInactive = false)
        {
            if (recursive)
            {
                Array.ForEach(go.GetComponentsInChildren<SpriteRenderer>(includeInactive), x => x.color = color);
                Array.ForEach(go.GetComponentsInChildren<TextMesh>(includeInactive), x => x.color = color);
                Array.ForEach(go.GetComponentsInChildren<Graphic>(includeInactive), x => x.color = color);
                return;
            }
            var spriteRen = go.GetComponent<SpriteRenderer>();
            if (spriteRen != null)
                spriteRen.color = color;
            var textMesh = go.GetComponent<TextMesh>();
            if (textMesh != null)
                textMesh.color = color;
            var graphic = go.GetComponent<Graphic>();
            if (graphic != null)
                graphic.color = color;
        }

        /// <summary>
        /// Sets the alpha of every sprite, text and UI graphic under go, keeping their colors.
        /// </summary>
        public static void SetAlpha(this GameObject go, float alpha)
        {
            Array.ForEach(go.GetComponentsInChildren<SpriteRenderer>(true), x => { var c = x.color; c.a = alpha; x.color = c; });
            Array.ForEach(go.GetComponentsInChildren<TextMesh>(true), x => { var c = x.color; c.a = alpha; x.color = c; });
            Array.ForEach(go.GetComponentsInChildren<Graphic>(true), x => { var c = x.color; c.a = alpha; x.color = c; });
        }

        /// <summary>
        /// Fades go in from transparent to opaque over about eight frames.
        /// </summary>
        public static IEnumerator FadeId(this GameObject go)
        {
            float alpha = 0.0f;
            while (alpha < 1.0f)
            {
                if (go == null)
                    yield break;
                SetAlpha(go, alpha);
                yield return null;
                alpha += 0.13f;
            }
            SetAlpha(go, 1f);
        }

        /// <summary>
        /// Runs value from start to end over duration seconds, handing each frame's value to
        /// onValue; ease maps the 0..1 progress (linear when null). onFinished runs at the end.
        /// </summary>
        public static IEnumerator LerpWithEase(float start, float end, float duration, Action<float> onValue, Func<float, float> ease = null, Action onFinished = null)
        {
            float t = 0f;
            while (t < 1f)
            {
                t = duration > 0f ? Mathf.Min(1f, t + Time.deltaTime / duration) : 1f;
                float k = ease != null ? ease(t) : t;
                onValue(start + (end - start) * k);
                if (t < 1f)
                    yield return null;
            }
            if (onFinished != null)
                onFinished();
        }

        /// <summary>
        /// Overlap of two rectangles given by center and size.
        /// </summary>
        public static bool IsOverlap(Vector2 centerA, Vector2 sizeA, Vector2 centerB, Vector2 sizeB)
        {
            return Math.Abs(centerA.x - centerB.x) * 2f <= sizeA.x + sizeB.x
                && Math.Abs(centerA.y - centerB.y) * 2f <= sizeA.y + sizeB.y;
        }

        public static bool IsPointInsideBox(Vector2 center, Vector2 size, Vector2 point)
        {
            return Math.Abs(point.x - center.x) * 2f <= size.x && Math.Abs(point.y - center.y) * 2f <= size.y;
        }

        /// <summary>
        /// What the camera sees, read into a new texture of the screen's size.
        /// </summary>
        public static Texture2D RenderToTexture(Camera cam)
        {
            var renderTexture = new RenderTexture(cam.pixelWidth, cam.pixelHeight, 24);
            var previousTarget = cam.targetTexture;
            var previousActive = RenderTexture.active;
            cam.targetTexture = renderTexture;
            cam.Render();
            RenderTexture.active = renderTexture;
            var tex = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
            tex.Apply();
            RenderTexture.active = previousActive;
            cam.targetTexture = previousTarget;
            renderTexture.Release();
            return tex;
        }

        /// <summary>
        /// Renders go through cam, with go shown for that render.
        /// </summary>
        public static Texture2D RenderToTexture(GameObject go, Camera cam)
        {
            bool wasActive = go.activeSelf;
            go.SetActive(true);
            var tex = RenderToTexture(cam);
            go.SetActive(wasActive);
            return tex;
        }

        /// <summary>
        /// Lets every SortingOverrider under go set its renderers' order from its own 0..1 offset,
        /// through offset01ToOrder.
        /// </summary>
        public static void ApplyAllSortingOverriders(GameObject go, Func<float, int> offset01ToOrder)
        {
            foreach (var overrider in go.GetComponentsInChildren<SortingOverrider>(true))
                overrider.Apply(offset01ToOrder);
        }

        /// <summary>
        /// Whether a streamed map sprite (size in pixels, 100 to a unit) overlaps rect.
        /// </summary>
        public static bool IsOverlap(Rectangle2 rect, SpriteStreamer.SpriteRenPathPair pair)
        {
            return IsOverlap(rect.Center, rect.Size, pair.Ren.transform.position, pair.Size / 100.0f);
        }
    }
}
