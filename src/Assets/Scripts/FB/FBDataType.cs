// The type of a database value: Int, Float, String, or (any value >= 0) a reference to an object of the class with that id.
public enum FBDataType {
	Int = -3,
	Float = -2,
	String = -1,
}
