using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

// The game's texts by key, from Resources/Texts.json (a flat object of key: text).
public class FBTextManager {
	private static FBTextManager _instance;

	// loaded on first use
	public static FBTextManager instance {
		get {
			if (_instance == null) {
				_instance = new FBTextManager();
			}
			return _instance;
		}
	}

	private Dictionary<string, string> texts = new Dictionary<string, string>();

	private FBTextManager() {
		TextAsset asset = Resources.Load<TextAsset>("Texts");
		if (asset == null) {
			Debug.Log("FBTextManager: no Texts in Resources");
			return;
		}
		using (JsonDocument doc = JsonDocument.Parse(asset.text)) {
			foreach (JsonProperty p in doc.RootElement.EnumerateObject()) {
				texts[p.Name] = p.Value.GetString();
			}
		}
	}

	// the text of the key, or the key itself when there is none
	public string getText(string key) {
		string text;
		if (key != null && texts.TryGetValue(key, out text)) {
			return text;
		}
		return key;
	}

	public Dictionary<string, string> getCurrentTextDictionary() {
		return texts;
	}
}
