using System.Collections.Generic;

// A class of the game database: its id, its name and its fields' types, in declared order.
public class FBClassDef {
	public readonly int id;

	public readonly string name;

	public Dictionary<string, FBDataType> fields = new Dictionary<string, FBDataType>();

	public FBClassDef(int id, string name) {
		this.id = id;
		this.name = name;
	}
}
