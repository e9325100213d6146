using UnityEngine;

public class Curtain : MonoBehaviour {
	// Use this for initialization
	void Start () {

		Vector2 fifthSize = (Vector2)transform.localScale;
		// 1f * forces float division. Integer width / height would give 0 on a portrait screen.
		float fifth = 1f * Screen.width / Screen.height;
		// Scales against a 0.5625 (1080x1920) layout. On 1080x2160, x becomes 0.5 / 0.5625 ≈ 0.889
		// and y becomes y / 1.125 ≈ 0.889.
		fifthSize.x *= fifth / 0.5625f;

		fifthSize.y = fifthSize.y / ( Screen.height / 1920f / (Screen.width / 1080f));
		transform.localScale = fifthSize;

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
