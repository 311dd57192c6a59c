/*
 * Moves the object back and forth along x between -3 and 3 at 3 units per second, starting at x =
 * -3.
 */
using UnityEngine;

public class BolaLoca : MonoBehaviour {
	float dir = 3.0f;

	void Start() {
		transform.position = new Vector3(-3.0f, 1f, 0);
	}
	
	void Update() {
		transform.position += new Vector3(dir, 0, 0) * Time.deltaTime;

		if (transform.position.x < -3.0f)
			dir = 3.0f;
		if (transform.position.x > 3.0f)
			dir = -3.0f;
	}
}
