/*
 * Moves the object to a random x and y offset within a circle of radius shakeammount around its
 * start position each frame for shakeTimer seconds, then snaps it back; z never changes.
 */
using UnityEngine;
public class Shakecam : MonoBehaviour {

	//Shake Values
	public float shakeTimer = 1f;
	//Punch value
	public float shakeammount = 0.8f;

	//the position the shake is around
	Vector3 originPosition;

	void Start () {
		originPosition = transform.position;
	}

	void Update () {
		if (shakeTimer >= 0) {
			Vector2 ShakePOS = Random.insideUnitCircle * shakeammount;

			transform.position = new Vector3 (originPosition.x + ShakePOS.x, originPosition.y + ShakePOS.y, originPosition.z);
			shakeTimer -= Time.deltaTime;
			if (shakeTimer < 0)
				transform.position = originPosition;
		}
	}

}
