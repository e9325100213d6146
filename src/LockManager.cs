/*
 * Animates a lock overlay on a square. SetLock caches the Spine child "Item" and the static child
 * "Image", then plays either an entrance or the loop. state_End swaps to the static image when an
 * entrance ends and destroys the object after an exit. CleanLock starts the exit once the
 * remaining count is zero or below. Update destroys the lock once the parent square has spent over
 * 0.2 s outside Lock1 to Lock3.
 */
using UnityEngine;
using Spine;


public class LockManager : MonoBehaviour {

	private int Locks;
	private GameObject m_Anim, m_Image;
	private SkeletonAnimation m_animation;
	/// <summary>
	/// Countdown in seconds that only runs while the parent square is not in a lock state.
	/// </summary>
	private float checkTime = 0.2f;
	
	void Start () {
		m_animation = transform.FindChild("Item").GetComponent<SkeletonAnimation>();
		m_animation.state.End += state_End;
	}

	void state_End(Spine.AnimationState state, int trackIndex){
		string stateName = state.GetCurrent(trackIndex).ToString();
		switch(stateName){
			case "shengzi_ruchang":
				m_animation.state.SetAnimation(1, "shengzi_xunhuan", false);
				// After the entrance, the static image replaces the animated child.
				m_Anim.SetActive(false); m_Image.SetActive(true);
				break;
			case "shengzi_ruchang_zhong":
				m_animation.state.SetAnimation(1, "shengzi_xunhuan_zhong", false);
				m_Anim.SetActive(false); m_Image.SetActive(true);
				break;
			case "shengzi_ruchang_xiao":
				m_animation.state.SetAnimation(1, "shengzi_xunhuan_xiao", false);
				m_Anim.SetActive(false); m_Image.SetActive(true);
				break;
			case "shengzi_tuichang":
				Destroy(this.gameObject);
				break;
			case "shengzi_tuichang_zhong":
				Destroy(this.gameObject);
				break;
			case "shengzi_tuichang_xiao":
				Destroy(this.gameObject);
				break;
		}
	}

	void Update () {
		if(transform.parent.GetComponent<SquareManager>().SquareState != M_SquareState.Lock1 &&
		   transform.parent.GetComponent<SquareManager>().SquareState != M_SquareState.Lock2 &&
		   transform.parent.GetComponent<SquareManager>().SquareState != M_SquareState.Lock3){
			// checkTime is never reset, so time spent outside the lock states accumulates.
			checkTime -= Time.deltaTime;
			if(checkTime < 0)
				Destroy(this.gameObject);
		}
	}

	void OnDestroy(){
		// Unsubscribes the handler that Start added to the Spine state.
		m_animation.state.End -= state_End;
	}

	public void CleanLock(int n){
		Locks = n;
		string _size = string.Empty;
		// A positive count keeps the lock; zero or less plays the exit, whose end destroys the
		// object.
		if(Locks > 0)
			return;

		m_Anim.SetActive(true); m_Image.SetActive(false);
		m_animation.state.SetAnimation(2, "shengzi_tuichang"+_size, false);
	}

	// 根据生成时的类型生成对应的动画
	public void SetLock(M_SquareState state, bool isStart){
		// SetLock fetches its own references because it can be called before Start has run.
		m_animation = transform.FindChild("Item").GetComponent<SkeletonAnimation>();
		m_Image = transform.FindChild("Image").gameObject;
		m_Anim = transform.FindChild("Item").gameObject;
		
		string _size = string.Empty;
		if(isStart){
			m_animation.state.SetAnimation(0, "shengzi_ruchang"+_size, false);
			m_Anim.SetActive(true); m_Image.SetActive(false);
		}else{
			m_animation.state.SetAnimation(1, "shengzi_xunhuan"+_size, true);
			m_Image.SetActive(true); m_Anim.SetActive(false);
		}
	}
}
