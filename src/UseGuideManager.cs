/*
 * Shows a text hint with an arrow that fades in on Start, then after two seconds fades out and
 * destroys itself.
 */
using UnityEngine;
using System.Collections;

public class UseGuideManager : MonoBehaviour {

	private Transform m_arrow;
	private Transform m_transform;
	private GameObject m_text;
	
	private Vector2 arrowPosLeft = new Vector2(-116,-124);
	private Vector2 arrowPosRight = new Vector2(96f,-127f);
	
	private Quaternion arrowRotLeft = Quaternion.Euler(0, 0, 18);
	private Quaternion arrowRotRight = Quaternion.Euler(0, 180, 20);
	
	/// <summary>
	/// Counts down in Update; GuideOver runs once, since waitTime is no longer above zero after it
	/// crosses.
	/// </summary>
	private float waitTime = 2;
	
	private void Start() {
		initGuide(true, null);
	}

	private void Update () {
		if (waitTime > 0)
		{
			waitTime -= Time.deltaTime;
			if (waitTime<=0)
			{
				GuideOver();
			}
		}
	}
	
	public void initGuide(bool isArrowLeft,string Text)
	{
		m_transform = base.transform;
		m_text = m_transform.FindChild("Text").gameObject;
		m_arrow = m_transform.FindChild("Arrow");
		// When isArrowLeft is false the arrow keeps the transform it already has.
		if (isArrowLeft)
		{
			m_arrow.localPosition = arrowPosLeft;
			m_arrow.localRotation = arrowRotLeft;
		}
		m_text.GetComponent<MeshRenderer>().sortingOrder = 501;
		if (Text != null) m_text.GetComponent<TextMesh>().text = Text;
		
		MyDotweenAdd.FadeFrom(gameObject, 0, 1);
	}
	
	public void GuideOver()
	{
		StartCoroutine(_GuideOver());
	}
	/// <summary>
	/// The object is destroyed 0.6 s into the 1 s fade.
	/// </summary>
	private IEnumerator _GuideOver()
	{
		MyDotweenAdd.FadeTo (gameObject, 0, 1);
		yield return new WaitForSeconds(0.6f);
		Destroy (this.gameObject);
	}
}
