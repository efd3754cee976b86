using UnityEngine;
using UnityEngine.EventSystems;

//a draggable item of a list, or a marker it can be dropped on
public class FBUIEx : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler {

	public string fieldName;
	public FBClassObject data;

	//the markers this item goes on
	public string[] dragTag;
	//the tags this marker takes
	public string[] dropTag;

	public bool canDrop {
		get { return dropTag != null && dropTag.Length > 0; }
	}

	public bool canDropOn(FBUIEx other) {
		if (dragTag == null || !other || !other.canDrop) {
			return false;
		}
		foreach (string tag in dragTag) {
			if (System.Array.IndexOf(other.dropTag, tag) >= 0) {
				return true;
			}
		}
		return false;
	}

	void raise(EventTriggerType type) {
		FBScrollView3D list = GetComponentInParent<FBScrollView3D>();
		if (list) {
			list.raiseItemEvent(type, this);
		}
	}

	public void OnPointerEnter(PointerEventData eventData) {
		raise(EventTriggerType.PointerEnter);
	}

	public void OnPointerExit(PointerEventData eventData) {
		raise(EventTriggerType.PointerExit);
	}

	public void OnBeginDrag(PointerEventData eventData) {
		raise(EventTriggerType.BeginDrag);
	}

	public void OnDrag(PointerEventData eventData) {}

	//released over a marker it can go on: Drop, then EndDrag in any case
	public void OnEndDrag(PointerEventData eventData) {
		GameObject target = eventData.pointerCurrentRaycast.gameObject;
		if (target && canDropOn(target.GetComponent<FBUIEx>())) {
			raise(EventTriggerType.Drop);
		}
		raise(EventTriggerType.EndDrag);
	}
}
