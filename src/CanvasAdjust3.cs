using UnityEngine;

/// <summary>
/// Puts the canvas in world space and still gives it the main camera.
/// </summary>
public class CanvasAdjust3 : MonoBehaviour {

    Canvas m_camvas;
	// Use this for initialization
	void Start () {
        m_camvas = GetComponent<Canvas>();
        m_camvas.renderMode = RenderMode.WorldSpace;
        m_camvas.worldCamera = Camera.main.GetComponent<Camera>();
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
