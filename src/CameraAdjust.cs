using UnityEngine;

public class CameraAdjust : MonoBehaviour {	
	void Awake () {
		float _screenScale = 1f* Screen.width / Screen.height;
		// Scales the size for aspect ratio against 9:16 (0.5625); wider than 0.62 grows it back,
		// e.g. 0.75 ends at 0.75 × 0.5625 / 0.62 ≈ 0.68 of the authored size.
		Camera.main.GetComponent<Camera>().orthographicSize /= _screenScale / 0.5625f;
		if(_screenScale > 0.62f)
			Camera.main.GetComponent<Camera>().orthographicSize *= _screenScale / 0.62f;
	}

	void Start () {

	}

	void Update () {

	}
}
