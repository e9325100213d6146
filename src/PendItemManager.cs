/*
 * Manages a Spine object that is either an item over a 2×2 block of cells or a cloud.
 * setItemPosition stores the four cells, and CheckFree, called on each click, collects the item
 * only when none of them is frozen. Collection slides the item to its local origin and plays its
 * exit animation. Animation events trigger LevelManager's pending steps. The object destroys
 * itself when an exit ends, or through a 2.25 s fallback timer in Update for the item exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;
using DG.Tweening;

public class PendItemManager : MonoBehaviour {
	public Sprite m_smallKey;
	
	private SquareManager[,] m_floorPool;
	private Transform m_transform;
	private M_GamePlay m_gamePlay;
	private ArrayList m_checkPositions = new ArrayList();
	private bool isCollected;
	private bool isSmall;
	private SkeletonAnimation m_animation;
	
	private Collections m_Collections = Collections.Key_B;
	private float UnitScale = 160f;
	/// <summary>
	/// Fallback lifetime in seconds, counted only while the item's exit animation is set.
	/// </summary>
	private float time = 2.25f;
	
	void Start () {
		m_gamePlay = M_GamePlay.Instance;
		m_floorPool = m_gamePlay.FloorPool;
		UnitScale = m_gamePlay.UnitScale;
		m_transform = transform;
		m_animation = GetComponent<SkeletonAnimation>();
		m_animation.state.End += state_End;
		m_animation.state.Event += state_Event;
	}
	void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e){
		string EventName = e.ToString();
		if(EventName == "yun"){
			LevelManager.Instance.StartPending();
		}else if(EventName == "diban_ruchang"){
			LevelManager.Instance.PendingSpace();
		}else if(EventName == "DL_yuanjian"){
			LevelManager.Instance.PendDropItem();
		}
	}

	void state_End(Spine.AnimationState state, int trackIndex){
		string stateName = state.GetCurrent(trackIndex).ToString();
		if(stateName == "taiyang_tuichang" || stateName == "yun_tuichang")
			Destroy(this.gameObject);
	}
	void Update () {
		// This comparison uses the AnimationName that EndAnimaiton assigns to the item.
		if(m_animation.AnimationName == "taiyang_tuichang"){
			if(time < 0)
				Destroy(this.gameObject);
			else
				time -= Time.deltaTime;
		}
	}

	// 纯设置位置
	public void setItemPosition(Vector2 m_pos){
		m_checkPositions.Add(m_pos);
		// The item covers m_pos and the cells to its right, above and diagonal, so (2,3) gives
		// (2,3), (3,3), (2,4) and (3,4).
		m_checkPositions.Add(m_pos + Vector2.right);
		m_checkPositions.Add(m_pos + Vector2.up);
		m_checkPositions.Add(m_pos + Vector2.one);
	}

	public void setCloud(){
		GetComponent<SkeletonAnimation>().state.SetAnimation(0, "yun_xunhuan", true);
		GetComponent<MeshRenderer>().sortingOrder = 200;
		// A slightly random time scale keeps several clouds out of sync.
		GetComponent<SkeletonAnimation>().state.TimeScale = Random.Range(0.95f, 1f);
	}

	public void EndAnimaiton(bool isItem){
		if(isItem){
			m_animation.AnimationName = "taiyang_tuichang";
			// The exit does not loop, so its end event can fire and destroy the object.
			m_animation.loop = false;
			transform.DOLocalMove(Vector2.zero, 0.45f).SetEase(Ease.InSine);
		}else{
			StartCoroutine(endCloud());
		}
	}

	IEnumerator endCloud(){
		// A random delay of 0 to 0.15 s and a random time scale stagger the cloud exits. The sound
		// plays 0.35 s after the exit starts.
		yield return new WaitForSeconds(Random.Range(0f, 0.15f));
		m_animation.state.SetAnimation(1, "yun_tuichang", false);
		m_animation.state.TimeScale = Random.Range(0.85f, 1.15f);
		yield return new WaitForSeconds(0.35f);
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.FoundSun);
	}

	// 每次点击是调用
	public bool CheckFree(){
		for(int i = 0; i < m_checkPositions.Count; i++){
			// The first cell that is frozen, or any cell checked after collection, makes the whole
			// click fail.
			if(!CheckFree((Vector2)m_checkPositions[i]))
				return false;
		}
		isCollected = true;
		EndAnimaiton(true);
		// Sorting order 201 draws the collected item one step above the clouds' 200.
		GetComponent<MeshRenderer>().sortingOrder = 201;
		return true;
	}

	bool CheckFree(Vector2 m_checkPosition){
		// Once the item is collected, every check fails, so a second click returns false.
		if(isCollected || m_floorPool[Mathf.RoundToInt(m_checkPosition.x), Mathf.RoundToInt(m_checkPosition.y)].isFrozen)
			 return false;
		return true;
	}
}
