using System.Collections.Generic;

// One object of a database class: its id and its field values.
public class FBClassObject {
	public readonly int id;

	public readonly FBClassDef classDef;

	private Dictionary<string, FBValue> fields = new Dictionary<string, FBValue>();

	public FBClassObject(FBClassDef classDef, int id) {
		this.classDef = classDef;
		this.id = id;
	}

	// a field that was never set reads as its declared type's default; null if the class has no such field
	public FBValue getFieldValue(string field) {
		FBValue value;
		if (fields.TryGetValue(field, out value)) {
			return value;
		}
		FBDataType type;
		if (classDef == null || !classDef.fields.TryGetValue(field, out type)) {
			return null;
		}
		if (type == FBDataType.Int) {
			return new FBValue(0);
		}
		if (type == FBDataType.Float) {
			return new FBValue(0f);
		}
		if (type == FBDataType.String) {
			return new FBValue("");
		}
		return new FBValue(type, 0);
	}

	public void setFieldValue(string field, FBValue value) {
		fields[field] = value;
	}

	// an independent copy with the same id (values are immutable, so they are shared)
	public FBClassObject clone() {
		FBClassObject copy = new FBClassObject(classDef, id);
		foreach (KeyValuePair<string, FBValue> pair in fields) {
			copy.fields[pair.Key] = pair.Value;
		}
		return copy;
	}
}
