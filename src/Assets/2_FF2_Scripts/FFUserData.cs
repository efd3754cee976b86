// The player's progress as the cloud save keeps it: a game's user data derives from this.
public abstract class FFUserData {

	// reads the data back from ToSaveString's text
	internal abstract void FromString(string s);

	// the values of a new player
	internal abstract void Initialize();

	// takes the better of each value from other data
	internal abstract void MergeWith(FFUserData diffData);

	// merges the saved game's bytes into this data
	internal abstract void MergeWithCloud(byte[] cloudData);

	// the text that the saved game keeps
	internal abstract string ToSaveString();
}
