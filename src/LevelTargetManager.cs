/*
 * Shows the level's goal text on a paper panel. The panel moves in at Start, stays for two
 * seconds, then moves out once.
 */
using UnityEngine.UI;
using UnityEngine;

public class LevelTargetManager : MonoBehaviour {

	private Transform m_transform;

	private Text m_TextGoals;

	private Vector3 m_pos;

	private bool isMoving;
	private bool isMoveIn;
	private bool isMoveOut;

	private float OutLengthY = 2000f;
	private float moveTime = 0.5f;
	private float waitTime = 2f;

	private GameObject m_Scaler;

	// Use this for initialization
	void Start () {
		m_transform = transform.FindChild ("Scaler").FindChild ("Scaler").FindChild ("shadow");
		m_TextGoals = m_transform.FindChild ("violetBg").FindChild ("Text_Goals").GetComponent<Text> ();

		m_TextGoals.text = LevelManager.Instance.m_levelGoals;

		m_Scaler = transform.FindChild ("Scaler").FindChild ("Scaler").gameObject;

		UIMovement.GetInstance ().UI_MoveIn_Paper (m_Scaler);
		
	}
	
	// Update is called once per frame
	void Update () {
	
		// 如果没有移动. 那么就判断等待时间
		if (!isMoving) 
		{
			// Counts waitTime down by frame time. Setting isMoving stops this branch, so the
			// move-out call happens a single time.
			if(waitTime < 0)
			{
				// 如果等待时间结束了. 就开始移动
				isMoving = true;
				UIMovement.GetInstance().UI_MoveOut_Paper(m_Scaler);
			}
			else
			{
				waitTime -= Time.deltaTime;
			}
		}
	}
}
