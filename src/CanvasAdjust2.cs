/*
 * Puts the canvas into camera space on the main camera and resizes an optional "Scaler" child's
 * height to the screen's aspect ratio.
 */
using UnityEngine;

public class CanvasAdjust2 : MonoBehaviour {

    Canvas m_camvas;
    Transform m_Scaler;
	// Use this for initialization
	void Start () {
        m_camvas = GetComponent<Canvas>();
        m_camvas.renderMode = RenderMode.ScreenSpaceCamera;
        m_camvas.worldCamera = Camera.main.GetComponent<Camera>();
        try
        {
            m_Scaler = transform.FindChild("Scaler");
        }
        catch
        {

        }
        if (m_Scaler != null)
        {
            RectTransform m_recTransform = m_Scaler.GetComponent<RectTransform>();
            // The width stays 1536 and the height is (height / width) * 1080 / 1920 * 2730. For
            // example, 1080x1920 gives 2730 and 1080x2160 gives 3071.25.
            m_recTransform.sizeDelta = new Vector2(1536, 1 * (float)Screen.height / (float)Screen.width / 1920 * 1080 * 2730);
            
        }

    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
