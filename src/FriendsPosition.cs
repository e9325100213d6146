/*
 * Pulls a vertically scrolled list back inside the local y range 0 to 1120 after release. While
 * setTouch(true) is in effect nothing moves; otherwise an out-of-range y is moved 100 units per
 * frame toward the nearer bound, so -250 goes to -150, then -50, then 0.
 */
using UnityEngine;

public class FriendsPosition : MonoBehaviour 
{

	private Transform m_transform;
	private Vector3 m_pos;
	private float maxPos = 1120f;
	private float minPos = 0f;
	private float lastPos = 0;
	private bool isInTouch = false;
	private float nowPosY = 0;
	
	void Start () 
	{
		m_transform = transform;
		// Starting 0.1 below the current y keeps the first frame's difference under the 10-unit
		// threshold.
		lastPos = m_transform.localPosition.y - 0.1f;
	}
	
	void Update () 
	{
		if (isInTouch) 
		{
			return;	
		}
		nowPosY = m_transform.localPosition.y;
		
		// Correction is skipped only on frames where the list rose 10 or more units since the last
		// one.
		if(nowPosY - lastPos < 10f)
		{
			if(nowPosY<minPos || nowPosY>maxPos){
				if(nowPosY<minPos){
					m_pos = m_transform.localPosition;
					m_pos.y+=100f;
					if(m_pos.y > minPos){
						m_pos.y = minPos;
					}
					m_transform.localPosition = m_pos;
				}else if(nowPosY>maxPos){
					m_pos = m_transform.localPosition;
					m_pos.y-=100f;
					if(m_pos.y<maxPos){
						m_pos.y = maxPos;
					}
					m_transform.localPosition = m_pos;
				}
			}
			
		}
		lastPos = nowPosY;
	}


	public void setTouch(bool TorF)
	{	
		isInTouch = TorF;
	}
}
