// Stand-in for the Unity engine's UI, events and event system: texts, images, EventTrigger and the pointer handler interfaces. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
	}

	/// <summary>
	/// Unity's RectTransform derives from Transform, but here it is a plain Component whose rect
	/// stays fixed at 100 by 100 unless code sets it.
	/// </summary>
	public class RectTransform : Component
	{
		public Rect rect = new Rect(0, 0, 100, 100);
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.white;
		public int fontSize = 14;
	}

	public class Image : Behaviour
	{
		public float fillAmount = 1;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		internal UnityAction calls;
		public void AddListener(UnityAction call) { calls += call; }
		public void RemoveListener(UnityAction call) { calls -= call; }
		public void RemoveAllListeners() { calls = null; }
		public void Invoke() { if (calls != null) calls(); }
	}

	public class UnityEvent<T0>
	{
		internal UnityAction<T0> calls;
		public void AddListener(UnityAction<T0> call) { calls += call; }
		public void RemoveListener(UnityAction<T0> call) { calls -= call; }
		public void RemoveAllListeners() { calls = null; }
		public void Invoke(T0 arg0) { if (calls != null) calls(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public enum EventTriggerType
	{
		PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected,
		Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
	}

	public class BaseEventData {}

	public struct RaycastResult
	{
		public GameObject gameObject;
		public Vector3 worldPosition;
	}

	public class PointerEventData : BaseEventData
	{
		public GameObject pointerEnter;
		public RaycastResult pointerCurrentRaycast;
		public Vector2 scrollDelta;
	}

	public interface IEventSystemHandler {}
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

	// hands each pointer event to the entries of its type
	public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
		IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, IScrollHandler
	{
		public class TriggerEvent : UnityEngine.Events.UnityEvent<BaseEventData> {}

		public class Entry : ICopyable
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();

			object ICopyable.copy(Dictionary<Object, Object> map)
			{
				Entry e = new Entry { eventID = eventID };
				e.callback.calls = (UnityEngine.Events.UnityAction<BaseEventData>)Object.remap(callback.calls, map);
				return e;
			}
		}

		public List<Entry> triggers = new List<Entry>();

		void execute(EventTriggerType id, BaseEventData data)
		{
			foreach (Entry e in triggers.ToArray()) if (e.eventID == id) e.callback.Invoke(data);
		}

		/// <summary>
		/// Only these ten pointer, drag, drop and scroll types reach execute in this stub; Unity's
		/// EventTrigger also handles select, deselect, update-selected, move, submit, cancel and
		/// potential-drag events.
		/// </summary>
		public void OnPointerEnter(PointerEventData d) { execute(EventTriggerType.PointerEnter, d); }
		public void OnPointerExit(PointerEventData d) { execute(EventTriggerType.PointerExit, d); }
		public void OnPointerDown(PointerEventData d) { execute(EventTriggerType.PointerDown, d); }
		public void OnPointerUp(PointerEventData d) { execute(EventTriggerType.PointerUp, d); }
		public void OnPointerClick(PointerEventData d) { execute(EventTriggerType.PointerClick, d); }
		public void OnBeginDrag(PointerEventData d) { execute(EventTriggerType.BeginDrag, d); }
		public void OnDrag(PointerEventData d) { execute(EventTriggerType.Drag, d); }
		public void OnEndDrag(PointerEventData d) { execute(EventTriggerType.EndDrag, d); }
		public void OnDrop(PointerEventData d) { execute(EventTriggerType.Drop, d); }
		public void OnScroll(PointerEventData d) { execute(EventTriggerType.Scroll, d); }
	}
}
