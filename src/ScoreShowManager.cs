/*
 * Shows a floating score popup. Start picks the object to animate: the object itself when it is
 * named "ScoreShow(Clone)", otherwise its "Score" child. ShowScore scales it up from 0.2, fades it
 * in and raises it, then does a short punch. After that it rises to 320 and the whole object is
 * destroyed. setScore writes the number into the child's TextMesh and shifts it left by 35 per
 * digit.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class ScoreShowManager : MonoBehaviour {

	public int Scores = 60;

	private GameObject m_go;
	private GameObject m_goP;

	private Transform m_transform;

	// Use this for initialization
	void Start () {

		m_goP = gameObject;

		if (gameObject.name == "ScoreShow(Clone)") 
		{
			m_go = gameObject;
		}
		else
		{
			m_go = transform.FindChild("Score").gameObject;
		}
		m_transform = transform;

		ShowScore ();
	}

	public void setScore(int Count)
	{
		// Objects named "ScoreShow(Clone)" ignore setScore.
		if (gameObject.name == "ScoreShow(Clone)") 
		{
			return;
		}
		transform.FindChild ("Score").GetComponent<TextMesh> ().text = Count + string.Empty;
		// The offset grows with the digit count. For example, Count 120 gives "120", three digits,
		// so the offset is (-105, -70, 0).
		m_offsetPos = new Vector3(-35 * (Count + string.Empty).Length , -70f , 0f);
		
		transform.FindChild ("Score").localPosition += m_offsetPos;
		// Sorting order 150 draws the text mesh above lower-ordered renderers.
		transform.FindChild ("Score").GetComponent<MeshRenderer> ().sortingOrder = 150;
	}
	
	private float time;
	
	private bool isFade;
	
	private Color m_color;

	private float m_Alpha = 1f;

	private Vector3 m_offsetPos = Vector3.zero;

	public void ShowScore()
	{
		// m_go is still null when ShowScore runs before Start, so the "Score" child is looked up
		// here.
		if (m_go == null) 
		{
			m_go = transform.FindChild("Score").gameObject;	

			transform.FindChild ("Score").localPosition = Vector2.zero;

			m_transform = transform;
		}
		m_go.transform.localPosition = Vector2.zero;

		m_go.transform.localScale = Vector2.one;
		
		m_go.transform.DOScale(0.2f , 0.2f).SetEase(Ease.InCirc).From ();
		
		m_go.FadeFrom (0f, 0.2f, Ease.OutCirc);
		
		m_go.transform.DOLocalMoveY (20f, 0.2f).SetEase(Ease.InCirc);
		
		float Timer = 0f;
		// Tweening a local float serves as a 0.22 s delay before the punch. The nested 0.35 s
		// delay then starts the 0.5 s rise, so the object is destroyed about 1.07 s after
		// ShowScore.
		DOTween.To (() => Timer, x => Timer = x, 1f, 0.22f).OnComplete (() => 
		                                                 {
			m_go.transform.DOPunchScale(new Vector3(0.05f , -0.05f , 0f) , 0.3f , 10 , 1).SetEase(Ease.InCirc);
			
			Timer = 0f;
			DOTween.To (() => Timer, x => Timer = x, 1f, 0.15f + 0.2f).OnComplete (() => 
			{
				m_go.transform.DOLocalMoveY (320f , 0.5f).SetEase(Ease.InCirc).OnComplete( () => 
				{
					Destroy(gameObject);
				});
			});
		});
	}
}
