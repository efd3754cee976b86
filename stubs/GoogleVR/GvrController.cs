// Stand-in for the Google VR (Daydream) controller and its pointer: the host sets the touchpad, the click button and what the laser points at.
using UnityEngine;
using UnityEngine.EventSystems;

public static class GvrController
{
	public static bool TouchDown { get; set; }
	public static bool TouchUp { get; set; }
	public static Vector2 TouchPos { get; set; }
	public static bool ClickButton { get; set; }
	public static bool ClickButtonDown { get; set; }
}

public class GvrBasePointer
{
	public RaycastResult CurrentRaycastResult { get; set; }
}

public static class GvrPointerManager
{
	public static GvrBasePointer Pointer { get; set; } = new GvrBasePointer();
}
