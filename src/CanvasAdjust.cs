/*
 * Puts the canvas into camera space on the main camera and scales an optional "Scaler" child to
 * the screen's aspect ratio.
 */
using UnityEngine;

public class CanvasAdjust : MonoBehaviour {

    Canvas m_camvas;
    Transform m_Scaler2;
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
            // The scale is (height / width) * 1080 / 1920. For example, 1080x1920 gives 1 and
            // 1080x2160 gives 1.125.
            m_Scaler.localScale = Vector3.one * (1 * (float)Screen.height / (float)Screen.width / 1920 * 1080);
        }

    }
}
