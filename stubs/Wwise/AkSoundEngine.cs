// Stand-in for the Wwise sound engine (Wwise Unity integration): it keeps what plays on which object and plays no sound.
using System.Collections.Generic;
using UnityEngine;

public enum AKRESULT {
	AK_Success = 1,
	AK_Fail = 2
}

public enum AkActionOnEventType {
	AkActionOnEventType_Stop = 0
}

public static class AkSoundEngine {

	private const uint AK_INVALID_PLAYING_ID = 0;

	// "event on objectName" for each post, "stop event on objectName" for each stop of a playing event; the host drains and prints it
	public static List<string> posted = new List<string>();

	private class Playing {
		public string eventName;
		public uint playingId;
	}

	// what plays on each object: an event plays until it is stopped
	private static Dictionary<GameObject, List<Playing>> playing = new Dictionary<GameObject, List<Playing>>(ReferenceEqualityComparer.Instance);
	private static uint lastPlayingId = AK_INVALID_PLAYING_ID;

	public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID) {
		if (string.IsNullOrEmpty(in_pszEventName) || ReferenceEquals(in_gameObjectID, null))
			return AK_INVALID_PLAYING_ID;
		List<Playing> list;
		if (!playing.TryGetValue(in_gameObjectID, out list)) {
			list = new List<Playing>();
			playing[in_gameObjectID] = list;
		}
		Playing p = new Playing();
		p.eventName = in_pszEventName;
		p.playingId = ++lastPlayingId;
		list.Add(p);
		posted.Add(in_pszEventName + " on " + in_gameObjectID.name);
		return p.playingId;
	}

	// a null object means all objects, as in Wwise
	public static AKRESULT ExecuteActionOnEvent(string in_pszEventName, AkActionOnEventType in_ActionType, GameObject in_gameObjectID) {
		if (string.IsNullOrEmpty(in_pszEventName) || in_ActionType != AkActionOnEventType.AkActionOnEventType_Stop)
			return AKRESULT.AK_Fail;
		bool all = ReferenceEquals(in_gameObjectID, null);
		int stopped = 0;
		foreach (KeyValuePair<GameObject, List<Playing>> entry in playing) {
			if (all || ReferenceEquals(entry.Key, in_gameObjectID))
				stopped += entry.Value.RemoveAll(p => p.eventName == in_pszEventName);
		}
		if (stopped > 0)
			posted.Add("stop " + in_pszEventName + " on " + (all ? "all objects" : in_gameObjectID.name));
		return AKRESULT.AK_Success;
	}

	// io_ruNumIds: in, the room in out_aPlayingIDs (0 or a null array: only count); out, the number of ids
	public static AKRESULT GetPlayingIDsFromGameObject(GameObject in_GameObjId, ref uint io_ruNumIds, uint[] out_aPlayingIDs) {
		if (ReferenceEquals(in_GameObjId, null)) {
			io_ruNumIds = 0;
			return AKRESULT.AK_Fail;
		}
		List<Playing> list;
		if (!playing.TryGetValue(in_GameObjId, out list))
			list = new List<Playing>();
		if (io_ruNumIds == 0 || out_aPlayingIDs == null) {
			io_ruNumIds = (uint)list.Count;
			return AKRESULT.AK_Success;
		}
		uint n = 0;
		for (int i = 0; i < list.Count && n < io_ruNumIds && n < out_aPlayingIDs.Length; i++)
			out_aPlayingIDs[n++] = list[i].playingId;
		io_ruNumIds = n;
		return AKRESULT.AK_Success;
	}
}
