using System.Globalization;

// One typed value of the game database. It never changes, so objects may share it.
public class FBValue {
	public readonly FBDataType type;

	private readonly int i;

	private readonly float f;

	private readonly string s;

	public FBValue(int value) {
		type = FBDataType.Int;
		i = value;
	}

	public FBValue(float value) {
		type = FBDataType.Float;
		f = value;
	}

	// parse: "12" becomes an Int, "1.5" a Float, any other text stays a String
	public FBValue(string value, bool parse = false) {
		type = FBDataType.String;
		s = value;
		if (parse) {
			if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) {
				type = FBDataType.Int;
			}
			else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) {
				type = FBDataType.Float;
			}
		}
	}

	// a reference: id is the object's id in the class (int)type
	public FBValue(FBDataType type, int id) {
		this.type = type;
		i = id;
		f = id;
		s = id.ToString(CultureInfo.InvariantCulture);
	}

	public int intValue {
		get {
			if (type == FBDataType.Float) {
				return (int)f;
			}
			if (type == FBDataType.String) {
				int v;
				int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v);
				return v;
			}
			return i;
		}
	}

	public float floatValue {
		get {
			if (type == FBDataType.Float) {
				return f;
			}
			if (type == FBDataType.String) {
				float v;
				float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
				return v;
			}
			return i;
		}
	}

	public string stringValue {
		get {
			if (type == FBDataType.Float) {
				return f.ToString(CultureInfo.InvariantCulture);
			}
			if (type == FBDataType.String) {
				return s;
			}
			return i.ToString(CultureInfo.InvariantCulture);
		}
	}

	// same type and same value: Int 1 is neither the reference 1 nor the String "1"
	public override bool Equals(object obj) {
		FBValue other = obj as FBValue;
		if (other == null || other.type != type) {
			return false;
		}
		if (type == FBDataType.Float) {
			return other.f == f;
		}
		if (type == FBDataType.String) {
			return other.s == s;
		}
		return other.i == i;
	}

	public override int GetHashCode() {
		if (type == FBDataType.Float) {
			return f.GetHashCode();
		}
		if (type == FBDataType.String) {
			return s == null ? 0 : s.GetHashCode();
		}
		return (int)type * 397 ^ i;
	}
}
