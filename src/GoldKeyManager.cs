/*
 * Handles a collectable key that sits on the board grid. setKeyPosition records the cells that
 * border the key, chosen by its size and rotation. CheckFree, called on each click, tests those
 * cells in M_GamePlay's FloorPool. Any unfrozen neighbour reveals the key in LevelManager's lists,
 * but the key is collected only when no neighbour is frozen. Collection runs a tween sequence to a
 * collection slot, adds to LevelManager's count and destroys the key. The key stays in
 * M_GamePlay.flyItems until it is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class GoldKeyManager : MonoBehaviour  {
	public Sprite m_smallKey;
	public GameObject m_KeyFind;
	private Collections m_Collections = Collections.Key_B;
	private SquareManager[,] m_floorPool;
	private float UnitScale = 160f;
	private Transform m_transform;
	private M_GamePlay m_gamePlay;
	private ArrayList m_checkPositions = new ArrayList();
	private bool isCollected;
	private bool isSmall;
	private Vector2 m_Pos;
	private LevelManager m_levelManager;
	private GameObject m_GameObject;

	void Start () {
		m_gamePlay = M_GamePlay.Instance;
		m_floorPool = m_gamePlay.FloorPool;
		UnitScale = m_gamePlay.UnitScale;
		m_transform = transform;
		m_levelManager = LevelManager.Instance;
		m_GameObject = gameObject;
	}

	void Update () {

	}

	// 设置周边的检测点
	public void setKeyPosition(bool m_isSmall, Vector2 m_pos){
		m_Pos = m_pos;
		isSmall = m_isSmall;
		if(isSmall)
			m_Collections = Collections.Key_S;
		// z is the quaternion component, not an angle. A value of 0 or 1 means no rotation or a
		// 180° turn about z, and anything else, such as 90°, takes the else branch.
		float z = transform.localRotation.z;
		if(isSmall)
			GetComponent<SpriteRenderer>().sprite = m_smallKey;
		if(z == 0 || z == 1){
			if(isSmall){
				// A small key checks the points half a unit above and below it. A big key checks
				// six points, at x ± 0.5 for y offsets −1, 0 and 1, or the transposed set when
				// rotated.
				m_checkPositions.Add(m_pos + new Vector2(0, 0.5f));
				m_checkPositions.Add(m_pos + new Vector2(0, -0.5f));
			}else{
				for(int i = -1; i < 2; i++){
					m_checkPositions.Add(m_pos + new Vector2(0.5f, i));
					m_checkPositions.Add(m_pos + new Vector2(-0.5f, i));
				}
			}
		}
		else{
			if(isSmall){
				m_checkPositions.Add(m_pos + new Vector2(0.5f, 0));
				m_checkPositions.Add(m_pos + new Vector2(-0.5f, 0));
			}else{
				for(int i = -1; i < 2; i++){
					m_checkPositions.Add(m_pos + new Vector2(i, 0.5f));
					m_checkPositions.Add(m_pos + new Vector2(i, -0.5f));
				}
			}
		}
	}

	// 每次点击是调用
	public bool CheckFree(){
		if(isCollected)
			 return false;
		bool isCanCollect = false;
		bool isLock = false;

		for(int i = 0; i < m_checkPositions.Count; i++){
			Vector2 pos = (Vector2)m_checkPositions[i];
			// Any unfrozen cell sets isCanCollect and any frozen cell sets isLock, so a key can be
			// revealed while it stays locked.
			if(!m_floorPool[Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.y)].isFrozen)
				isCanCollect = true;
			else
				isLock = true;
		}
		// The reveal moves the position from m_KeyPoses to m_KeyVisablePoses. The Contains checks
		// mean this happens at most once per position.
		if(isCanCollect && m_levelManager.m_KeyPoses.Contains(m_Pos) && !m_levelManager.m_KeyVisablePoses.Contains(m_Pos)){
			m_levelManager.m_KeyPoses.Remove(m_Pos);
			m_levelManager.m_KeyVisablePoses.Add(m_Pos);
		}
		if(isLock)
			return false;
		// isCollected is set before the coroutine starts, so later clicks return false during the
		// fly-away animation.
		isCollected = true;
		StartCoroutine(CollectKey());
		return true;
	}

	IEnumerator CollectKey(){
		if(!M_GamePlay.Instance.flyItems.Contains(m_GameObject))
			M_GamePlay.Instance.flyItems.Add(m_GameObject);
		int index = 1;
		Vector2 m_TargetPos = LevelManager.Instance.m_CollectionPos1;
		// A key matching LevelManager's second collection type goes to slot 2 and
		// m_CollectionPos2. Otherwise it goes to slot 1.
		if(m_Collections == LevelManager.Instance.m_Collections[1]){
			index = 2;
			m_TargetPos = LevelManager.Instance.m_CollectionPos2;
		}

		// 显示特效
		GetComponent<SpriteRenderer>().sortingOrder = 250;
		// One random factor stretches every duration below by up to ±5%, so keys collected
		// together move slightly out of step.
		float timeTemp = Random.Range(0.95f, 1.05f);
		m_transform.DOScale(2f, 0.5f*timeTemp).SetEase(Ease.InBack);		
		m_transform.DOMove(new Vector2(Random.Range(-100, 100), Random.Range(-100, 100)), 0.5f*timeTemp).SetEase(Ease.OutCubic);
		m_transform.DORotate(new Vector3(0, 0, Random.Range(-10,10)), 0.7f*timeTemp).SetEase(Ease.OutSine);
		yield return new WaitForSeconds(0.3f*timeTemp);
		GameObject m_lightEffect = (GameObject)Instantiate(m_KeyFind, Vector2.zero, Quaternion.identity);
		Transform m_lightTransform = m_lightEffect.transform;
		// The light effect is parented to the key and zeroed locally, so it follows the key's
		// later tweens.
		m_lightTransform.parent = m_transform;
		m_lightTransform.GetComponent<MeshRenderer>().sortingOrder = 240;
		m_lightTransform.localPosition = Vector2.zero;
		yield return new WaitForSeconds(0.23f*timeTemp);
		Animation m_Animation = m_GameObject.GetComponent<Animation>();
		m_Animation.enabled = true;
		m_Animation.Play("Punch_Key");
		yield return new WaitForSeconds(1.3f*timeTemp);
		m_transform.DOScale(0.1f, 0.9f*timeTemp).SetEase(Ease.InBack);
		m_transform.DOMove(m_TargetPos, 0.9f*timeTemp).SetEase(Ease.InBack);
		m_transform.DORotate(Vector3.zero, 0.9f*timeTemp).SetEase(Ease.InBack);
		yield return new WaitForSeconds(0.9f*timeTemp);

		// The count is added only after the final 0.9 s shrink-and-fly tween has finished.
		LevelManager.Instance.AddCollection(index, 1);
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CollectItem);
		Destroy(m_GameObject);
	}

	void OnDestroy(){
		// Every key destruction sets the game-over wait to 0.5 s and removes the key from
		// flyItems.
		M_GamePlay.Instance.gameoverWaitTime = 0.5f;
		if(M_GamePlay.Instance.flyItems.Contains(m_GameObject))
			M_GamePlay.Instance.flyItems.Remove(m_GameObject);
	}
}
