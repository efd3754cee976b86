using System.Collections.Generic;
using System.Linq;

// The objects of one database class, by id.
public class FBClassData {
	public readonly FBClassDef classDef;

	public Dictionary<int, FBClassObject> objects = new Dictionary<int, FBClassObject>();

	public FBClassData(FBClassDef classDef) {
		this.classDef = classDef;
	}

	public FBClassObject getObject(int id) {
		FBClassObject obj;
		objects.TryGetValue(id, out obj);
		return obj;
	}

	// the first object, by ascending id, whose field matches the value
	public FBClassObject getObject(string field, FBValue value) {
		foreach (FBClassObject obj in objects.Values.OrderBy(o => o.id)) {
			if (value.Equals(obj.getFieldValue(field))) {
				return obj;
			}
		}
		return null;
	}

	public List<FBClassObject> getObjects(string field, FBValue value) {
		return getObjects(new string[] { field }, new FBValue[] { value });
	}

	// the objects, by ascending id, whose fields all match the values
	public List<FBClassObject> getObjects(string[] fields, FBValue[] values) {
		List<FBClassObject> result = new List<FBClassObject>();
		foreach (FBClassObject obj in objects.Values.OrderBy(o => o.id)) {
			bool match = true;
			for (int i = 0; i < fields.Length && match; ++i) {
				match = values[i].Equals(obj.getFieldValue(fields[i]));
			}
			if (match) {
				result.Add(obj);
			}
		}
		return result;
	}

	// a new empty object with the next free id
	public FBClassObject addObject() {
		int id = objects.Count == 0 ? 1 : objects.Keys.Max() + 1;
		FBClassObject obj = new FBClassObject(classDef, id);
		objects[id] = obj;
		return obj;
	}

	public void removeObject(int id) {
		objects.Remove(id);
	}
}
