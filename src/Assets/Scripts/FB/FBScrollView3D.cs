using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

//the drawer's item list: a child per object, the first child is the item template
public class FBScrollView3D : MonoBehaviour, IScrollHandler {

	public delegate void ItemEvent(EventTriggerType type, FBUIEx obj, params object[] param);
	public event ItemEvent onItemEvent;

	public float itemSpacing = 1.5f;

	[HideInInspector]
	public List<FBClassObject> filledDataList = new List<FBClassObject>();

	//one item per object: its FBUIEx get the object as data, their Text shows their field
	public void fillDataList(List<FBClassObject> list) {
		filledDataList = list;
		GameObject template = transform.GetChild(0).gameObject;
		while (transform.childCount < list.Count) {
			GameObject item = Instantiate(template, transform);
			item.name = template.name;
		}
		for (int i = 0; i < transform.childCount; ++i) {
			GameObject item = transform.GetChild(i).gameObject;
			item.SetActive(i < list.Count);
			if (i >= list.Count) {
				continue;
			}
			foreach (FBUIEx ui in item.GetComponentsInChildren<FBUIEx>(true)) {
				ui.data = list[i];
				Text[] texts = ui.GetComponentsInChildren<Text>(true);
				if (texts.Length > 0) {
					texts[0].text = list[i].getFieldValue(ui.fieldName).stringValue;
				}
			}
		}
		updateLayout(false);
	}

	//lines the shown items up
	public void updateLayout(bool anim) {
		int n = 0;
		foreach (Transform item in transform) {
			if (item.gameObject.activeSelf) {
				item.localPosition = new Vector3(n++ * itemSpacing, 0, 0);
			}
		}
	}

	public void raiseItemEvent(EventTriggerType type, FBUIEx obj, params object[] param) {
		if (onItemEvent != null) {
			onItemEvent(type, obj, param);
		}
	}

	public void OnScroll(PointerEventData eventData) {
		raiseItemEvent(EventTriggerType.Scroll, null, eventData.scrollDelta.y > 0 ? 1 : -1);
	}
}
