/*
 * Holds the game database as named classes. The constructor reads GameData.json from Resources,
 * which defines every class and its fields and fills the objects, and then reads the user file,
 * which only replaces the objects of classes whose names start with "User". saveGameDatabase
 * writes those classes back in the same JSON layout. A field's type is Int, Float, String, or the
 * id of another class cast to FBDataType. When the asset is missing nothing loads, and
 * getClassData then returns null for every name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

// The game database: the classes of Resources/GameData.json; the user's classes (named "User...")
// are saved to and loaded from a file in Application.persistentDataPath.
public class FBGameData {
	private const string userFileName = "userdata.json";

	private static FBGameData _instance;

	// loaded on first use; set it to null to load afresh
	public static FBGameData instance {
		get {
			if (_instance == null) {
				_instance = new FBGameData();
			}
			return _instance;
		}
		set {
			_instance = value;
		}
	}

	private Dictionary<string, FBClassData> classes = new Dictionary<string, FBClassData>();

	private FBGameData() {
		TextAsset asset = Resources.Load<TextAsset>("GameData");
		if (asset == null) {
			Debug.Log("FBGameData: no GameData in Resources");
			return;
		}
		// The asset is read first because the user file can only refill classes the asset defined.
		readClasses(asset.text, false);

		string path = userFilePath();
		if (File.Exists(path)) {
			readClasses(File.ReadAllText(path), true);
		}
	}

	// null if there is no such class
	public FBClassData getClassData(string name) {
		FBClassData data;
		classes.TryGetValue(name, out data);
		return data;
	}

	// writes the user classes; the game data itself is a read-only asset, so it is never written, whatever userOnly says
	public void saveGameDatabase(bool userOnly) {
		string path = userFilePath();
		// The folder is created if missing; File.Create then replaces any earlier file.
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		using (FileStream stream = File.Create(path))
		using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true })) {
			w.WriteStartArray();
			foreach (FBClassData data in classes.Values) {
				if (isUserClass(data.classDef.name)) {
					writeClass(w, data);
				}
			}
			w.WriteEndArray();
		}
	}

	private static string userFilePath() {
		return Path.Combine(Application.persistentDataPath, userFileName);
	}

	private static bool isUserClass(string name) {
		// Ordinal comparison makes the prefix match the same way under every culture.
		return name.StartsWith("User", StringComparison.Ordinal);
	}

	// the game data defines the classes and fills them; the user file only refills the user classes
	private void readClasses(string json, bool userFile) {
		using (JsonDocument doc = JsonDocument.Parse(json)) {
			JsonElement root = doc.RootElement;
			// Two passes: every class exists before any field is typed, so a field can name a
			// class declared later in the file.
			if (!userFile) {
				foreach (JsonElement c in root.EnumerateArray()) {
					FBClassDef def = new FBClassDef(c.GetProperty("id").GetInt32(), c.GetProperty("name").GetString());
					classes[def.name] = new FBClassData(def);
				}
				foreach (JsonElement c in root.EnumerateArray()) {
					FBClassDef def = classes[c.GetProperty("name").GetString()].classDef;
					foreach (JsonProperty f in c.GetProperty("fields").EnumerateObject()) {
						def.fields[f.Name] = parseType(f.Value.GetString());
					}
				}
			}
			foreach (JsonElement c in root.EnumerateArray()) {
				FBClassData data = getClassData(c.GetProperty("name").GetString());
				// Classes unknown to the game data are skipped, and the user file cannot change
				// classes outside the User prefix.
				if (data == null || (userFile && !isUserClass(data.classDef.name))) {
					continue;
				}
				// A class found in the file has its objects replaced, not merged; a class absent
				// from the file keeps what it had.
				data.objects.Clear();
				foreach (JsonElement o in c.GetProperty("objects").EnumerateArray()) {
					FBClassObject obj = new FBClassObject(data.classDef, o.GetProperty("id").GetInt32());
					foreach (JsonProperty p in o.EnumerateObject()) {
						FBDataType type;
						// Properties that are not declared fields are ignored.
						if (data.classDef.fields.TryGetValue(p.Name, out type)) {
							obj.setFieldValue(p.Name, readValue(p.Value, type));
						}
					}
					data.objects[obj.id] = obj;
				}
			}
		}
	}

	private FBDataType parseType(string name) {
		if (name == "Int") {
			return FBDataType.Int;
		}
		if (name == "Float") {
			return FBDataType.Float;
		}
		if (name == "String") {
			return FBDataType.String;
		}
		FBClassData target = getClassData(name);
		if (target == null) {
			throw new FormatException("GameData: unknown field type " + name);
		}
		// A reference field's type is the target class's id: a field naming the class with id 4
		// becomes (FBDataType)4.
		return (FBDataType)target.classDef.id;
	}

	private string typeName(FBDataType type) {
		// Negative values are the three named types and print by their enum names; any other value
		// maps back to the name of the class with that id.
		if (type < 0) {
			return type.ToString();
		}
		return classes.Values.First(c => c.classDef.id == (int)type).classDef.name;
	}

	private static FBValue readValue(JsonElement v, FBDataType type) {
		if (type == FBDataType.Int) {
			return new FBValue(v.GetInt32());
		}
		if (type == FBDataType.Float) {
			return new FBValue(v.GetSingle());
		}
		if (type == FBDataType.String) {
			return new FBValue(v.GetString());
		}
		// A reference is read as the target object's integer id, tagged with its class type.
		return new FBValue(type, v.GetInt32());
	}

	// the same layout as GameData.json
	private void writeClass(Utf8JsonWriter w, FBClassData data) {
		FBClassDef def = data.classDef;
		w.WriteStartObject();
		w.WriteNumber("id", def.id);
		w.WriteString("name", def.name);
		w.WriteStartObject("fields");
		foreach (KeyValuePair<string, FBDataType> f in def.fields) {
			w.WriteString(f.Key, typeName(f.Value));
		}
		w.WriteEndObject();
		w.WriteStartArray("objects");
		// Objects are written in ascending id order.
		foreach (FBClassObject obj in data.objects.Values.OrderBy(o => o.id)) {
			w.WriteStartObject();
			w.WriteNumber("id", obj.id);
			// Every declared field is written, unset ones as their type's default, and references
			// are written as integer ids, just like Int.
			foreach (KeyValuePair<string, FBDataType> f in def.fields) {
				FBValue v = obj.getFieldValue(f.Key);
				if (f.Value == FBDataType.Float) {
					w.WriteNumber(f.Key, v.floatValue);
				}
				else if (f.Value == FBDataType.String) {
					w.WriteString(f.Key, v.stringValue);
				}
				else {
					w.WriteNumber(f.Key, v.intValue);
				}
			}
			w.WriteEndObject();
		}
		w.WriteEndArray();
		w.WriteEndObject();
	}
}
