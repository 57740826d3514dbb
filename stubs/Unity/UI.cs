// Stand-in for the Unity package UnityEngine.UI: graphics, text, images, buttons, input fields, scroll views and layout. They hold their values and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color colorField = Color.white;
		public virtual Color color { get { return colorField; } set { colorField = value; } }
		static Material defaultMaterial;
		Material materialField;
		/// <summary>As the engine's: with none set, the default UI material.</summary>
		public virtual Material material { get { return materialField ?? defaultGraphicMaterial; } set { materialField = value; } }
		public static Material defaultGraphicMaterial { get { return defaultMaterial ?? (defaultMaterial = new Material((Shader)null) { name = "Default UI Material" }); } }
		protected static Texture2D s_WhiteTexture = new Texture2D(4, 4);
		public virtual Texture mainTexture { get { return null; } }
		public bool raycastTarget { get; set; } = true;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
		/// <summary>
		/// Always 0 here; Unity gives the graphic's draw order on its canvas, or -1 when it is not
		/// drawn.
		/// </summary>
		public int depth { get { return 0; } }
		/// <summary>
		/// These dirty marks and Rebuild do nothing here, so no mesh is built; in Unity they queue
		/// the graphic for the canvas update.
		/// </summary>
		public virtual void SetVerticesDirty() { }
		public virtual void SetMaterialDirty() { }
		public virtual void Rebuild(CanvasUpdate update) { }
		/// <summary>Builds the mesh once into a fresh VertexHelper, as the canvas would before drawing.</summary>
		protected virtual void OnPopulateMesh(VertexHelper vh) { vh.Clear(); }
		public virtual void SetNativeSize() { }
		/// <summary>
		/// The point and camera are ignored, so every active, enabled raycast target reports a hit;
		/// Unity's version skips the raycastTarget check and consults raycast filters and canvas
		/// groups on the object and its parents.
		/// </summary>
		public virtual bool Raycast(Vector2 sp, Camera eventCamera) { return raycastTarget && isActiveAndEnabled; }
		public virtual float preferredWidth { get { return 0; } }
		public virtual float preferredHeight { get { return 0; } }
	}
	public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender, MaxUpdateValue }
	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		string textField = "";
		public virtual string text { get { return textField; } set { textField = value ?? ""; } }
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public FontStyle fontStyle { get; set; }
		public float lineSpacing { get; set; } = 1;
		public TextAnchor alignment { get; set; }
		/// <summary>
		/// The width is an estimate of half the font size per character; Unity measures the font's
		/// glyphs.
		/// </summary>
		public override float preferredWidth { get { return text.Length * fontSize * 0.5f; } }
		public override float preferredHeight { get { return (text.Count(c => c == '\n') + 1) * fontSize * lineSpacing; } }
		public float pixelsPerUnit { get { return 1; } }
	}

	public class Image : MaskableGraphic, ICanvasRaycastFilter
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite { get; set; }
		public Sprite overrideSprite { get { return overrideField ?? sprite; } set { overrideField = value; } }
		Sprite overrideField;
		public Type type { get; set; }
		float fill = 1;
		public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
		public bool preserveAspect { get; set; }
		public override Texture mainTexture { get { return sprite == null ? null : sprite.texture; } }
		public override void SetNativeSize() { if (sprite != null && rectTransform != null) rectTransform.sizeDelta = sprite.rect.size; }
		public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) { return true; }
	}

	[Serializable]
	public struct SpriteState
	{
		public Sprite pressedSprite { get; set; }
		public Sprite selectedSprite { get; set; }
	}
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }
		public float fadeDuration { get; set; }
		public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.gray, disabledColor = Color.gray, colorMultiplier = 1, fadeDuration = 0.1f }; } }
	}
	[Serializable]
	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode { get; set; }
		public static Navigation defaultNavigation { get { return new Navigation { mode = Mode.Automatic }; } }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		public enum Transition { None, ColorTint, SpriteSwap, Animation }
		bool interactableField = true;
		public bool interactable { get { return interactableField; } set { interactableField = value; } }
		public Transition transition { get; set; } = Transition.ColorTint;
		public SpriteState spriteState { get; set; }
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
		public Navigation navigation { get; set; } = Navigation.defaultNavigation;
		public Graphic targetGraphic { get; set; }
		public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } set { targetGraphic = value; } }
		public Animator animator { get { return GetComponent<Animator>(); } }
		public virtual bool IsInteractable()
		{
			if (!interactableField) return false;
			for (var t = transform; t != null; t = t.parent)
			{
				var g = t.GetComponent<CanvasGroup>();
				if (g != null && !g.interactable) return false;
				if (g != null && g.ignoreParentGroups) break;
			}
			return true;
		}
		protected bool IsPressed() { return pressed; }
		bool pressed;
		public virtual void OnPointerDown(PointerEventData eventData) { pressed = true; }
		public virtual void OnPointerUp(PointerEventData eventData) { pressed = false; }
		public virtual void OnPointerEnter(PointerEventData eventData) { }
		public virtual void OnPointerExit(PointerEventData eventData) { }
		public virtual void OnSelect(BaseEventData eventData) { }
		public virtual void OnDeselect(BaseEventData eventData) { }
		public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
		/// <summary>
		/// Empty here, so no tint, sprite swap or animation follows a state change, unlike Unity.
		/// </summary>
		protected virtual void DoStateTransition(SelectionState state, bool instant) { }
		protected enum SelectionState { Normal, Highlighted, Pressed, Disabled }
	}

	public class Button : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		ButtonClickedEvent onClickField = new ButtonClickedEvent();
		public ButtonClickedEvent onClick { get { return onClickField; } set { onClickField = value; } }
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left) return;
			if (IsActive() && IsInteractable()) onClickField.Invoke();
		}
		public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable()) onClickField.Invoke(); }
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		bool isOnField;
		public ToggleGroup group { get; set; }
		public Graphic graphic { get; set; }
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		/// <summary>
		/// The toggle joins its group only when it turns on, and the last lit toggle may be turned
		/// off; Unity registers it as soon as the group is set and, unless the group allows
		/// switching off, keeps it on.
		/// </summary>
		public bool isOn { get { return isOnField; } set { if (isOnField == value) return; isOnField = value; if (group != null && value) group.NotifyToggleOn(this); onValueChanged.Invoke(value); } }
		public virtual void OnPointerClick(PointerEventData eventData) { if (IsActive() && IsInteractable()) isOn = !isOn; }
	}
	public class ToggleGroup : UIBehaviour
	{
		readonly List<Toggle> toggles = new List<Toggle>();
		public void RegisterToggle(Toggle t) { if (!toggles.Contains(t)) toggles.Add(t); }
		internal void NotifyToggleOn(Toggle on) { RegisterToggle(on); foreach (var t in toggles.ToArray()) if (t != on) t.isOn = false; }
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
		float valueField;
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1;
		public bool wholeNumbers { get; set; }
		public Direction direction { get; set; }
		public RectTransform handleRect { get; set; }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public virtual float value
		{
			get { return valueField; }
			set
			{
				var v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (v == valueField) return;
				valueField = v; onValueChanged.Invoke(v);
			}
		}
	}
	public class Scrollbar : Selectable
	{
		[Serializable] public class ScrollEvent : UnityEvent<float> { }
		float valueField;
		public float value { get { return valueField; } set { var v = Mathf.Clamp01(value); if (v == valueField) return; valueField = v; onValueChanged.Invoke(v); } }
		public float size { get; set; } = 0.2f;
		public RectTransform handleRect { get; set; }
		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
	}

	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
	{
		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }
		string textField = "";
		public string text
		{
			get { return textField; }
			set
			{
				var v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				if (v == textField) return;
				textField = v;
				if (textComponent != null) textComponent.text = v;
				onValueChanged.Invoke(v);
			}
		}
		public Text textComponent { get; set; }
		public Graphic placeholder { get; set; }
		public int characterLimit { get; set; }
		public bool isFocused { get; private set; }
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public OnChangeEvent onValueChange { get { return onValueChanged; } set { onValueChanged = value; } }
		public void ActivateInputField() { isFocused = true; }
		public void DeactivateInputField() { if (isFocused) { isFocused = false; onEndEdit.Invoke(textField); } }
		public virtual void OnPointerClick(PointerEventData eventData) { ActivateInputField(); }
		public virtual void OnSubmit(BaseEventData eventData) { DeactivateInputField(); }
	}

	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler, IDragHandler, IScrollHandler
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
		public enum MovementType { Unrestricted, Elastic, Clamped }
		Vector2 normalized = new Vector2(0, 1);
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public bool inertia { get; set; } = true;
		public Vector2 velocity { get; set; }
		public Scrollbar horizontalScrollbar { get; set; }
		public Scrollbar verticalScrollbar { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();
		/// <summary>
		/// Only the stored value and the event change; Unity also moves the content to match.
		/// </summary>
		public Vector2 normalizedPosition { get { return normalized; } set { if (normalized == value) return; normalized = value; onValueChanged.Invoke(value); } }
		public float horizontalNormalizedPosition { get { return normalized.x; } set { normalizedPosition = new Vector2(value, normalized.y); } }
		public float verticalNormalizedPosition { get { return normalized.y; } set { normalizedPosition = new Vector2(normalized.x, value); } }
		public virtual void OnInitializePotentialDrag(PointerEventData eventData) { }
		public virtual void OnBeginDrag(PointerEventData eventData) { }
		public virtual void OnDrag(PointerEventData eventData) { }
		public virtual void OnEndDrag(PointerEventData eventData) { }
		public virtual void OnScroll(PointerEventData data) { }
		public virtual void Rebuild(CanvasUpdate executing) { }
	}

	public class Mask : UIBehaviour { public bool showMaskGraphic { get; set; } = true; }

	public interface ILayoutElement { float minWidth { get; } float preferredWidth { get; } float flexibleWidth { get; } float minHeight { get; } float preferredHeight { get; } float flexibleHeight { get; } }
	public interface ILayoutIgnorer { bool ignoreLayout { get; } }
	public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
	{
		public bool ignoreLayout { get; set; }
		public float minWidth { get; set; } = -1;
		public float minHeight { get; set; } = -1;
		public float preferredWidth { get; set; } = -1;
		public float preferredHeight { get; set; } = -1;
		public float flexibleWidth { get; set; } = -1;
		public float flexibleHeight { get; set; } = -1;
	}
	[Serializable]
	public class RectOffset
	{
		public RectOffset() { }
		public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
		public int left { get; set; }
		public int right { get; set; }
		public int top { get; set; }
		public int bottom { get; set; }
		public int horizontal { get { return left + right; } }
		public int vertical { get { return top + bottom; } }
	}
	public abstract class LayoutGroup : UIBehaviour
	{
		public TextAnchor childAlignment { get; set; }
		/// <summary>
		/// Always 0 here; Unity computes these from the children.
		/// </summary>
		public float preferredWidth { get { return 0; } }
		public float preferredHeight { get { return 0; } }
	}
	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
	public class CanvasScaler : UIBehaviour
	{
		public float scaleFactor { get; set; } = 1;
	}
	public class GraphicRaycaster : BaseRaycaster
	{
		public override int sortOrderPriority { get { var c = GetComponent<Canvas>(); return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : base.sortOrderPriority; } }
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Vector3 normal;
		public Color32 color;
		public Vector2 uv0;
		public static UIVertex simpleVert = new UIVertex { color = new Color32(255, 255, 255, 255), normal = Vector3.back };
	}
	public class VertexHelper : IDisposable
	{
		readonly List<UIVertex> verts = new List<UIVertex>();
		readonly List<int> indices = new List<int>();
		public int currentVertCount { get { return verts.Count; } }
		public void Clear() { verts.Clear(); indices.Clear(); }
		public void AddVert(Vector3 position, Color32 color, Vector2 uv0) { verts.Add(new UIVertex { position = position, color = color, uv0 = uv0, normal = Vector3.back }); }
		public void AddVert(UIVertex v) { verts.Add(v); }
		public void AddTriangle(int idx0, int idx1, int idx2) { indices.Add(idx0); indices.Add(idx1); indices.Add(idx2); }
		public void AddUIVertexQuad(UIVertex[] verts)
		{
			int start = currentVertCount;
			foreach (var v in verts) AddVert(v);
			AddTriangle(start, start + 1, start + 2); AddTriangle(start + 2, start + 3, start);
		}
		public void Dispose() { }
	}
	public abstract class BaseMeshEffect : UIBehaviour
	{
		public abstract void ModifyMesh(VertexHelper vh);
		protected Graphic graphic { get { return GetComponent<Graphic>(); } }
	}
	public class Shadow : BaseMeshEffect
	{
		/// <summary>
		/// Leaves the mesh unchanged; Unity adds offset shadow copies of the vertices.
		/// </summary>
		public override void ModifyMesh(VertexHelper vh) { }
	}
}
