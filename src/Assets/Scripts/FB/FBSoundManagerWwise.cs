using UnityEngine;

// Plays and stops Wwise events on game objects.
public class FBSoundManagerWwise {

	private static FBSoundManagerWwise mInstance;

	public static FBSoundManagerWwise instance {
		get {
			if (mInstance == null)
				mInstance = new FBSoundManagerWwise();
			return mInstance;
		}
	}

	// the room for playing ids when asking what plays on an object
	private uint[] playingIds = new uint[16];

	public uint playEvent(string eventName, GameObject obj) {
		return AkSoundEngine.PostEvent(eventName, obj);
	}

	public void stopEvent(string eventName, GameObject obj) {
		AkSoundEngine.ExecuteActionOnEvent(eventName, AkActionOnEventType.AkActionOnEventType_Stop, obj);
	}

	// true while any event plays on the object
	public bool isObjectActive(GameObject obj) {
		if (obj == null)
			return false;
		uint count = (uint)playingIds.Length;
		AKRESULT result = AkSoundEngine.GetPlayingIDsFromGameObject(obj, ref count, playingIds);
		return result == AKRESULT.AK_Success && count > 0;
	}
}
