// Stand-in for the Unity package UnityEngine.EventSystems: pointer events and their handlers; ExecuteEvents delivers what the host taps.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
		public virtual bool IsActive() { return isActiveAndEnabled; }
		protected virtual void OnRectTransformDimensionsChange() { }
		protected virtual void OnTransformParentChanged() { }
		protected virtual void OnValidate() { }
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
	public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
	public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
	public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

	public class BaseEventData
	{
		/// <summary>
		/// currentInputModule always stays null in this stub, whereas Unity takes it from the event
		/// system's current input module.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { currentInputModule = null; selectedObject = eventSystem == null ? null : eventSystem.currentSelectedGameObject; }
		public BaseInputModule currentInputModule { get; private set; }
		public GameObject selectedObject { get; set; }
		public bool used { get; private set; }
		public void Use() { used = true; }
		public void Reset() { used = false; }
	}
	public struct RaycastResult
	{
		public GameObject gameObject { get; set; }
		public BaseRaycaster module { get; set; }
		public float distance { get; set; }
		public Vector2 screenPosition { get; set; }
		public Vector3 worldPosition { get; set; }
		public int sortingOrder { get; set; }
		public bool isValid { get { return gameObject != null; } }
	}
	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left, Right, Middle }
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public GameObject pointerPress { get; set; }
		public GameObject rawPointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public bool eligibleForClick { get; set; }
		public int pointerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public int clickCount { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }
	}

	public abstract class BaseInputModule : UIBehaviour { }
	public abstract class BaseRaycaster : UIBehaviour
	{
		public virtual int sortOrderPriority { get { return int.MinValue; } }
		public virtual Camera eventCamera { get { return Camera.main; } }
	}

	public class EventSystem : UIBehaviour
	{
		static EventSystem currentField;
		/// <summary>
		/// With no event system set, this stub searches the scene for one, whereas Unity gives null
		/// until an event system has been enabled.
		/// </summary>
		public static EventSystem current { get { return currentField != null ? currentField : (currentField = FindObjectOfType<EventSystem>()); } set { currentField = value; } }
		public GameObject currentSelectedGameObject { get; private set; }
		/// <summary>
		/// Both overloads only store the object here; Unity also sends OnDeselect to the previous
		/// selection and OnSelect to the new one.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) { currentSelectedGameObject = selected; }
		/// <summary>The stand-in has no pointer over the screen unless the host is delivering a tap.</summary>
		public bool IsPointerOverGameObject() { return false; }
		/// <summary>
		/// Both overloads always return false in this stub, whereas Unity reports whether the
		/// pointer is over an object that its raycasters hit.
		/// </summary>
		public bool IsPointerOverGameObject(int pointerId) { return false; }
		/// <summary>
		/// Only empties the list here; Unity fills it with the sorted hits of every active
		/// raycaster.
		/// </summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
		protected override void OnEnable() { if (currentField == null) currentField = this; }
		protected override void OnDisable() { if (currentField == this) currentField = null; }
	}

	public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }
	/// <summary>
	/// Only these nine handlers are implemented, so entries for Scroll, Select, Deselect, Submit
	/// and the other remaining types never run here, unlike Unity's EventTrigger, which handles
	/// them all.
	/// </summary>
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
	{
		[Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}
		List<Entry> triggersField = new List<Entry>();
		public List<Entry> triggers { get { return triggersField; } set { triggersField = value; } }
		void Run(EventTriggerType id, BaseEventData data) { foreach (var e in triggersField.ToArray()) if (e.eventID == id) e.callback.Invoke(data); }
		public virtual void OnPointerEnter(PointerEventData eventData) { Run(EventTriggerType.PointerEnter, eventData); }
		public virtual void OnPointerExit(PointerEventData eventData) { Run(EventTriggerType.PointerExit, eventData); }
		public virtual void OnPointerDown(PointerEventData eventData) { Run(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { Run(EventTriggerType.PointerUp, eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { Run(EventTriggerType.PointerClick, eventData); }
		public virtual void OnBeginDrag(PointerEventData eventData) { Run(EventTriggerType.BeginDrag, eventData); }
		public virtual void OnDrag(PointerEventData eventData) { Run(EventTriggerType.Drag, eventData); }
		public virtual void OnEndDrag(PointerEventData eventData) { Run(EventTriggerType.EndDrag, eventData); }
		public virtual void OnDrop(PointerEventData eventData) { Run(EventTriggerType.Drop, eventData); }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get { return (h, e) => h.OnPointerClick((PointerEventData)e); } }
		public static EventFunction<IPointerDownHandler> pointerDownHandler { get { return (h, e) => h.OnPointerDown((PointerEventData)e); } }
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get { return (h, e) => h.OnPointerUp((PointerEventData)e); } }

		public static EventFunction<IBeginDragHandler> beginDragHandler { get { return (h, e) => h.OnBeginDrag((PointerEventData)e); } }
		public static EventFunction<IDragHandler> dragHandler { get { return (h, e) => h.OnDrag((PointerEventData)e); } }
		public static EventFunction<IEndDragHandler> endDragHandler { get { return (h, e) => h.OnEndDrag((PointerEventData)e); } }
		public static EventFunction<IDropHandler> dropHandler { get { return (h, e) => h.OnDrop((PointerEventData)e); } }

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null) return false;
			var handlers = target.GetComponents<T>().Where(h => !(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled).ToList();
			foreach (var h in handlers)
			{
				try { functor(h, eventData); }
				catch (Exception e) { Debug.LogException(e); }
			}
			return handlers.Count > 0;
		}
		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (var t = root == null ? null : root.transform; t != null; t = t.parent)
				if (CanHandle<T>(t.gameObject)) return t.gameObject;
			return null;
		}
		public static bool CanHandle<T>(GameObject go) where T : IEventSystemHandler
		{
			return go.GetComponents<T>().Any(h => !(h is Behaviour) || ((Behaviour)(object)h).isActiveAndEnabled);
		}
		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			var target = GetEventHandler<T>(root);
			Execute(target, eventData, callbackFunction);
			return target;
		}

		/// <summary>The stand-in's tap: pointer down, up and click on the first handler at or above the object, as a touch would deliver them;
		/// an object with no such handler (a scene object under the camera) gets OnMouseDown and OnMouseUp if it has an enabled collider, as the engine sends them.</summary>
		public static bool Tap(GameObject target)
		{
			var data = new PointerEventData(EventSystem.current) { pointerPress = target, rawPointerPress = target, eligibleForClick = true, clickCount = 1 };
			if (GetEventHandler<IPointerClickHandler>(target) == null && GetEventHandler<IPointerDownHandler>(target) == null)
			{
				if (!HasEnabledCollider(target)) return false;
				target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
				target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				return true;
			}
			ExecuteHierarchy(target, data, pointerDownHandler);
			ExecuteHierarchy(target, data, pointerUpHandler);
			return ExecuteHierarchy(target, data, pointerClickHandler) != null;
		}

		/// <summary>Stand-in only: whether the object has an enabled collider, which a tap must hit for the engine to send it OnMouseDown and OnMouseUp.</summary>
		public static bool HasEnabledCollider(GameObject go)
		{
			return go.GetComponents<Collider2D>().Any(c => c.isActiveAndEnabled);
		}

		/// <summary>The stand-in's drag: a finger pressing on one object, moving and lifting over another. Pointer down on the first handler at or above
		/// the first, begin drag and drag on its drag handler, then pointer up, drop on the first drop handler at or above the second and end drag; no click.
		/// False if nothing at or above the first object is dragged.</summary>
		public static bool Drag(GameObject from, GameObject to)
		{
			// position is set to the world position of the drop object, whereas Unity's pointer
			// positions are in screen pixels.
			var data = new PointerEventData(EventSystem.current) { rawPointerPress = from, position = to.transform.position, delta = to.transform.position - from.transform.position };
			data.pointerDrag = GetEventHandler<IDragHandler>(from);
			if (data.pointerDrag == null) return false;
			data.pointerPress = ExecuteHierarchy(from, data, pointerDownHandler);
			data.dragging = true;
			Execute(data.pointerDrag, data, beginDragHandler);
			Execute(data.pointerDrag, data, dragHandler);
			Execute(data.pointerPress, data, pointerUpHandler);
			ExecuteHierarchy(to, data, dropHandler);
			Execute(data.pointerDrag, data, endDragHandler);
			return true;
		}
	}
}
