using UnityEngine;
public class Shakecam : MonoBehaviour {

	//Shake Values
	public float shakeTimer = 1f;
	//Punch value
	public float shakeammount = 0.8f;

	void Update () {
		if (shakeTimer >= 0) {
			Vector2 ShakePOS = Random.insideUnitCircle * shakeammount;

			transform.position = new Vector3 (transform.position.x + ShakePOS.x, transform.position.y + ShakePOS.y, transform.position.z);
			shakeTimer -= Time.deltaTime;
		}
	}

}
