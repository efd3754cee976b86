// The device's and the physics' part: runs frames, plays the controller's input and the contacts,
// and prints what a player would see and hear.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays a text script against a scene. command parses each line and calls one gesture; the gesture
/// sends Unity event-system calls or SendMessage calls to the named objects and then runs frame.
/// frame replays each ongoing contact as Stay, steps the engine, clears the one-frame controller
/// flags and calls look. look prints only the lines that differ from the last line recorded for the
/// same object or component. The hovered object, the contact list and the table of recorded lines
/// are shared by all gestures and are emptied when a scene finishes loading. start must run before
/// any command so that a scene exists.
/// </summary>
public class Game
{
	readonly TextWriter output;
	/// <summary>
	/// The object the laser is on, or null; point sets it, and click, scroll and drag use it as
	/// their event target.
	/// </summary>
	GameObject hovered;
	/// <summary>
	/// Pairs added by touch, replayed as Stay each frame until part removes them or frame drops
	/// them; repeating touch for the same pair adds a second entry.
	/// </summary>
	readonly List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();
	/// <summary>
	/// The last line recorded per GameObject or Component, printed or not; note compares against it
	/// so that only changes reach the output.
	/// </summary>
	readonly Dictionary<object, string> shown = new Dictionary<object, string>();

	public Game(TextWriter output)
	{
		this.output = output;
		Scenes.register();
		// Removing before adding keeps a single subscription even when a second Game attaches to
		// the same static event.
		Engine.sceneLoaded -= onSceneLoaded;
		Engine.sceneLoaded += onSceneLoaded;
	}

	public string scene { get { return SceneManager.GetActiveScene().name; } }

	void onSceneLoaded(string name)
	{
		// Everything kept from the previous scene refers to objects that are gone, so it is
		// dropped before the new scene is recorded.
		hovered = null;
		touching.Clear();
		shown.Clear();
		output.WriteLine("scene " + name);
		// A quiet pass records the new scene without printing it, except non-empty texts, battle
		// state and HP lines, which still print.
		look(true);
	}

	// a fresh engine, then the scene
	public void start(string sceneName)
	{
		// Resetting the engine and the sound queue first means the scene loads into an empty world
		// and the first look prints no old sounds.
		Engine.Reset();
		AkSoundEngine.posted.Clear();
		SceneManager.LoadScene(sceneName);
	}

	public void frame()
	{
		// a contact ends when one of the two is gone
		touching.RemoveAll(p => !p.Key || !p.Value || !p.Key.gameObject.activeInHierarchy || !p.Value.gameObject.activeInHierarchy);
		foreach (KeyValuePair<Collider, Collider> pair in touching.ToArray())
		{
			contact(pair.Key, pair.Value, "Stay");
		}
		Engine.Step();
		// These flags belong to a single frame, so they are cleared after the step and later
		// frames no longer see the press or touch.
		GvrController.TouchDown = GvrController.TouchUp = GvrController.ClickButtonDown = false;
		look(false);
	}

	public void wait(float seconds)
	{
		// Runs whole frames of Time.deltaTime until their sum reaches seconds, and zero or
		// negative seconds runs none; if five steps of 0.02 sum to 0.09999999, the 1e-4 margin
		// still stops at five frames instead of running a sixth.
		for (float t = 0; t < seconds - 1e-4f; t += Time.deltaTime) frame();
	}

	// an object by name, "parent/child" path, or the drawer item showing that itemId
	public GameObject find(string name)
	{
		List<GameObject> all = Engine.allObjects;
		// The item lookup comes first, so an active FBUIEx bound to "model" whose data has that
		// itemId wins over any object with that name.
		foreach (FBUIEx ui in all.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<FBUIEx>()))
		{
			if (ui.fieldName == "model" && ui.data != null && ui.data.getFieldValue("itemId").stringValue == name) return ui.gameObject;
		}
		// A path matches from its last segment upward: for "item/model" the object must be named
		// model and its parent item, and anything above the first segment is not checked.
		string[] path = name.Split('/');
		Func<GameObject, bool> matches = o =>
		{
			Transform t = o.transform;
			for (int i = path.Length - 1; i >= 0; --i, t = t.parent)
			{
				if (!t || t.name != path[i]) return false;
			}
			return true;
		};
		// Active matches are preferred; an inactive one is returned only when no active object
		// matches, and null when nothing does.
		return all.FirstOrDefault(o => o.activeInHierarchy && matches(o)) ?? all.FirstOrDefault(matches);
	}

	GameObject get(string name)
	{
		GameObject go = find(name);
		// A missing object stops the command with an ArgumentException that names it.
		if (!go) throw new ArgumentException("no object " + name);
		return go;
	}

	static List<GameObject> chain(GameObject go)
	{
		List<GameObject> list = new List<GameObject>();
		// The object, then each ancestor up to the root; an empty list for null.
		for (Transform t = go ? go.transform : null; t; t = t.parent) list.Add(t.gameObject);
		return list;
	}

	PointerEventData pointerData()
	{
		// Built fresh on each call, so every handler sees the current hover and raycast.
		return new PointerEventData { pointerEnter = hovered, pointerCurrentRaycast = GvrPointerManager.Pointer.CurrentRaycastResult };
	}

	/// <summary>
	/// Calls every T handler on the first object that has one: only go itself when bubble is false,
	/// otherwise go and then each parent in turn, stopping at the nearest one with handlers.
	/// </summary>
	static void execute<T>(GameObject go, Action<T> call, bool bubble = false)
	{
		for (Transform t = go ? go.transform : null; t; t = bubble ? t.parent : null)
		{
			T[] handlers = t.gameObject.GetComponents<T>();
			foreach (T h in handlers) call(h);
			if (handlers.Length > 0) return;
		}
	}

	// the laser moves onto an object: exit the old ones, enter the new ones and their parents
	public void point(string name)
	{
		// The word "none" clears the hover; any other name must exist.
		GameObject target = name == "none" ? null : get(name);
		// Both chains are taken before hovered changes, so exits and enters are the differences
		// between the old and new ancestor lists.
		List<GameObject> before = chain(hovered), after = chain(target);
		GvrPointerManager.Pointer.CurrentRaycastResult = new RaycastResult { gameObject = target, worldPosition = target ? target.transform.position : Vector3.zero };
		hovered = target;
		PointerEventData data = pointerData();
		// Exits come before enters, and shared ancestors get neither: moving from a/b to a/c sends
		// exit to b and enter to c, but nothing to a.
		foreach (GameObject go in before.Where(o => o && !after.Contains(o))) execute<IPointerExitHandler>(go, h => h.OnPointerExit(data));
		foreach (GameObject go in after.Where(o => !before.Contains(o))) execute<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
		// Each gesture ends with one frame, so scripts react and look prints the result.
		frame();
	}

	// the controller's button: a click on what the laser points at
	public void click()
	{
		// Set before the handlers run so the event and the controller flag report the same click;
		// frame clears the flag.
		GvrController.ClickButtonDown = true;
		// With nothing hovered only the flag is set; otherwise the click bubbles to the nearest
		// ancestor that has a click handler.
		if (hovered) execute<IPointerClickHandler>(hovered, h => h.OnPointerClick(pointerData()), true);
		frame();
	}

	// press on an item, move the laser onto a marker (or "none") and let go
	public void drag(string item, string marker)
	{
		point(item);
		// Kept because the second point moves hovered to the marker, while begin-drag and end-drag
		// must both go to the item.
		GameObject dragged = hovered;
		execute<IBeginDragHandler>(dragged, h => h.OnBeginDrag(pointerData()), true);
		frame();
		// After begin-drag and one frame, prints each active FBUIEx whose canDrop is set at that
		// moment.
		foreach (FBUIEx ui in Engine.allObjects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<FBUIEx>()))
		{
			if (ui.canDrop) output.WriteLine("lit " + ui.name);
		}
		// The release comes after the marker is hovered, so end-drag's pointer data names the
		// marker as the object under the laser.
		point(marker);
		execute<IEndDragHandler>(dragged, h => h.OnEndDrag(pointerData()), true);
		frame();
	}

	// a finger across the touchpad: "right" moves it right to left, "left" left to right
	public void swipe(string dir)
	{
		// The touch starts at the pad's centre; any direction other than "left" ends at 0.1, so
		// the finger always travels 0.4.
		GvrController.TouchPos = new Vector2(0.5f, 0.5f);
		// TouchDown and TouchUp each last one frame, because frame clears them after its step.
		GvrController.TouchDown = true;
		frame();
		GvrController.TouchPos = new Vector2(dir == "left" ? 0.9f : 0.1f, 0.5f);
		GvrController.TouchUp = true;
		frame();
		wait(0.5f);
	}

	public void scroll(string dir)
	{
		PointerEventData data = pointerData();
		// Any word other than "up" scrolls down by one step.
		data.scrollDelta = new Vector2(0, dir == "up" ? 1 : -1);
		// With nothing hovered, no handler runs, but a frame still passes.
		execute<IScrollHandler>(hovered, h => h.OnScroll(data), true);
		frame();
	}

	// b comes into contact with a, its body moving there (they stay until "part"): triggers or collisions, as their colliders are
	public void touch(string a, string b)
	{
		// The first collider on each object or its children is used, and only b moves: its
		// Rigidbody's transform, or its collider's transform if there is none.
		Collider ca = get(a).GetComponentInChildren<Collider>(), cb = get(b).GetComponentInChildren<Collider>();
		Rigidbody body = cb.GetComponentInParent<Rigidbody>();
		Transform moved = body ? body.transform : cb.transform;
		// Shifting by the offset between the colliders puts b's collider onto a's: with a at
		// (0,0,5) and b at (2,0,0), b moves by (-2,0,5).
		moved.position = moved.position + ca.transform.position - cb.transform.position;
		contact(ca, cb, "Enter");
		frame();
		// The pair joins the list after Enter and a frame have run, so the first Stay comes on the
		// next frame.
		touching.Add(new KeyValuePair<Collider, Collider>(ca, cb));
	}

	public void part(string a, string b)
	{
		Collider ca = get(a).GetComponentInChildren<Collider>(), cb = get(b).GetComponentInChildren<Collider>();
		// Either order is removed, so "part a b" ends a contact made by "touch b a".
		touching.RemoveAll(p => p.Key == ca && p.Value == cb || p.Key == cb && p.Value == ca);
		// Exit is sent even if the pair was not touching; contact skips it only when a side is
		// gone or inactive.
		contact(ca, cb, "Exit");
		frame();
	}

	static void contact(Collider a, Collider b, string phase)
	{
		// Nothing is sent when either side is destroyed or inactive, the same rule frame uses to
		// drop pairs.
		if (!a || !b || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) return;
		// One trigger collider makes the contact a trigger; only two solid colliders collide. Each
		// side receives the message with the other side as its argument.
		if (a.isTrigger || b.isTrigger)
		{
			trigger(a, b, phase);
			trigger(b, a, phase);
		}
		else
		{
			collide(a, b, phase);
			collide(b, a, phase);
		}
	}

	// to the collider's object and to its body's
	static void trigger(Collider self, Collider other, string phase)
	{
		// A Rigidbody on an ancestor also gets the message; when the body is on the collider's own
		// object, the message is sent once.
		self.gameObject.SendMessage("OnTrigger" + phase, other);
		Rigidbody body = self.GetComponentInParent<Rigidbody>();
		if (body && body.gameObject != self.gameObject) body.gameObject.SendMessage("OnTrigger" + phase, other);
	}

	static void collide(Collider self, Collider other, string phase)
	{
		// A single contact point is built: the spot on other's bounds nearest to self's position.
		Vector3 point = other.ClosestPointOnBounds(self.transform.position);
		Collision c = new Collision { collider = other, contacts = new[] { new ContactPoint { point = point, thisCollider = self, otherCollider = other } } };
		// The message goes to the rigidbody's object when there is one, otherwise to the
		// collider's own object.
		Rigidbody body = self.GetComponentInParent<Rigidbody>();
		(body ? body.gameObject : self.gameObject).SendMessage("OnCollision" + phase, c);
	}

	// prints what changed on screen: objects shown or hidden, texts, animations, HP, sounds
	void look(bool quiet)
	{
		foreach (GameObject go in Engine.allObjects)
		{
			// Objects whose root is named pool but whose parent is not are always quiet, so
			// children of pooled objects never print show or hide, while direct children of pool
			// do.
			Transform parent = go.transform.parent;
			// inside the pool only what it hands out
			note(go, (go.activeSelf ? "show " : "hide ") + go.name, quiet || parent && parent.name != "pool" && go.transform.root.name == "pool");
			// An inactive object gets only its show or hide line; its components are not examined.
			if (!go.activeInHierarchy) continue;
			foreach (Component c in go.GetComponents<Component>())
			{
				// In a quiet pass an empty Text is recorded silently, but a non-empty one prints,
				// so texts set during loading appear.
				if (c is Text) note(c, "text " + go.name + ": " + ((Text)c).text, quiet && ((Text)c).text == "");
				else if (c is TextMesh) note(c, "text " + go.name + ": " + ((TextMesh)c).text, quiet);
				else if (c is Animator && ((Animator)c).currentState != null) note(c, "anim " + go.name + ": " + ((Animator)c).currentState, quiet);
				else if (c is BattleScene) note(c, "battle " + ((BattleScene)c).state, false);
				else if (c is Truck && ((Truck)c).data != null) note(c, "hp " + go.name + ": " + Mathf.RoundToInt(((Truck)c).data.hp) + "/" + ((Truck)c).data.maxHp, false);
			}
		}
		// Sounds queued since the last look are printed once each, and the queue is then emptied.
		foreach (string s in AkSoundEngine.posted) output.WriteLine("sound " + s);
		AkSoundEngine.posted.Clear();
	}

	void note(object key, string line, bool quiet)
	{
		string old;
		// Only the latest line per key is kept, so a text that changes a, b, a prints all three.
		if (shown.TryGetValue(key, out old) && old == line) return;
		bool first = old == null;
		shown[key] = line;
		// A key's first show or hide line is recorded but not printed, so "hide x" appears only
		// when x later changes state. Quiet lines are recorded too, so later changes compare
		// against them.
		if (!quiet && !(first && (line.StartsWith("show") || line.StartsWith("hide")))) output.WriteLine(line);
	}

	// one input line; false on "quit"
	public bool command(string line)
	{
		// Splitting with a null separator splits on whitespace, and empty entries are dropped, so
		// blank lines and # lines print nothing.
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) return true;
		// Each command is echoed first, so its effects print below it.
		output.WriteLine("> " + line.Trim());
		switch (w[0])
		{
			// Invariant culture makes "0.5" parse the same under every locale.
			case "wait": wait(float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture)); break;
			case "point": point(w[1]); break;
			case "click": click(); break;
			case "drag": drag(w[1], w[2]); break;
			case "swipe": swipe(w[1]); break;
			case "scroll": scroll(w[1]); break;
			case "touch": touch(w[1], w[2]); break;
			case "part": part(w[1], w[2]); break;
			// Returning false ends the reading loop, so no later line runs.
			case "quit": return false;
			default: output.WriteLine("unknown command " + w[0]); break;
		}
		return true;
	}
}
