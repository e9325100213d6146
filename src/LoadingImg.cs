/*
 * Rotates the object by -270 degrees around z per second of game time.
 */
using UnityEngine;

public class LoadingImg : MonoBehaviour {

	void Update()
	{
		transform.localRotation = Quaternion.Euler (0, 0, -270 * Time.time);
	}
}
