/*
 * Drives one level marker on the map. setLevel turns a saved level state into a Spine stone
 * animation, a number colour and a star display. Locked states are promoted to open when test mode
 * is on or the level is below the last level, and the promotion is saved only in the second case.
 * The stone's and the stars' animation End events all go to state_End, which chains intro
 * animations into loops, swaps the stone for the level image and destroys the marker after an exit
 * animation. closeLevel plays the exit animation kept in StopName_Stone, which setLevel and
 * UnLockLevel keep up to date.
 */
using UnityEngine;
using System.Collections;
using Spine;
using Spine.Unity;
using DG.Tweening;

public class LevelInMap : MonoBehaviour {

	//三顆星星
	public GameObject Star1;
	public GameObject Star2;
	public GameObject Star3;
	
	//關卡的數量
	public TextMesh m_Text_Level;

	//Boss的Datas
	public SkeletonDataAsset m_BossLevelAssetes;

	//MapStone的動畫
	public SkeletonAnimation m_AStone;
	//三個星星的動畫
	public SkeletonAnimation m_AStar1 ;
	public SkeletonAnimation m_AStar2 ;
	public SkeletonAnimation m_AStar3 ;

	//目前布景裡的LevelImg Bone的座標
	private Transform m_BoneFollower;
	//對應的關卡圖片
	GameObject m_LevelImg;
	
	/// <summary>
	/// Exit animation that closeLevel plays; its End event leads state_End to destroy the marker.
	/// </summary>
	string StopName_Stone = M_Functions.Level_Normal_N_out;
	
	//開啟新關卡的等待時間
	private float waitTime = 0.4f;

	//是否為開啟新布景
	bool isHide = true;

	//現在關卡數
	int m_levelCount = 1;

	//關卡數字顏色
	Color Color_Normal_P = new Color (255f / 255f, 234f / 255f, 0,1);
	/// <summary>
	/// Locked states use Color.clear, so their number is invisible; 255/255 and 234/255 make the
	/// open colour opaque yellow.
	/// </summary>
	Color Color_Normal_N = Color.clear;
	Color Color_Boss_P   = new Color (255f / 255f, 234f / 255f, 0, 1);
	Color Color_Boss_N   =  Color.clear;


	void Start () {
		m_BoneFollower = transform.FindChild ("BoneFollower");

		// TextMesh has no sorting field of its own, so the draw order is set on its MeshRenderer.
		m_Text_Level.GetComponent<MeshRenderer> ().sortingOrder = 50;

	
		//each star is slightly different
		m_AStar1.timeScale = Random.Range(0.95f,1.05f);
		m_AStar2.timeScale = Random.Range(0.95f,1.05f);
		m_AStar3.timeScale = Random.Range(0.95f,1.05f);

		//測試模式
		if(M_Functions.IsTestMod){
			// Test mode gives locked levels the open colours, so their numbers show.
			Color_Boss_N   =  Color_Boss_P;
			Color_Normal_N =  Color_Normal_P;
		}
	}

	/// <summary>
	/// 設置地圖關卡
	/// </summary>
	public void setLevel(M_LevelState LevelState,int LevelCount,int StarCount,bool isNew){

		// The level image stays hidden until state_End shows it at the end of a normal intro or
		// unlock animation.
		m_LevelImg = transform.FindChild ("LevelImg").gameObject;
		m_LevelImg.SetActive (false);
		m_levelCount = LevelCount;

		//若為測試模式 則全開啟
		if(M_Functions.IsTestMod  || m_levelCount < M_GameData.getLastLevel ()){
			// Example: with last level 12, level 5 in NORMAL_N becomes NORMAL_P and is saved; in
			// test mode, level 15 is promoted for display only.
			switch (LevelState) {
			case M_LevelState.BOSS_N:
				LevelState = M_LevelState.BOSS_P;
				if(m_levelCount < M_GameData.getLastLevel ()){
					M_GameData.setLevelState(LevelCount,LevelState);
				}
				break;
			case M_LevelState.NORMAL_N:
				LevelState = M_LevelState.NORMAL_P;
				if(m_levelCount < M_GameData.getLastLevel ()){
					M_GameData.setLevelState(LevelCount,LevelState);
				}
				break;
			default:
				break;
			}
		}

		string LevelName = null;
		bool isBoss = false;

		switch (LevelState) {
		case M_LevelState.BOSS_P:
			LevelName = M_Functions.Level_BOSS_P_in;
			StopName_Stone = M_Functions.Level_BOSS_P_out;
			m_Text_Level.color = Color_Boss_P;
			isBoss = true;
			break;

		case M_LevelState.BOSS_N:
			LevelName = M_Functions.Level_BOSS_N_in;
			StopName_Stone = M_Functions.Level_BOSS_N_out;
			m_Text_Level.color = Color_Boss_N;
			isBoss = true;
			break;

		case M_LevelState.NORMAL_P:
			LevelName = M_Functions.Level_Normal_P_in;
			StopName_Stone = M_Functions.Level_Normal_P_out;
			m_Text_Level.color = Color_Normal_P;
			break;

		case M_LevelState.NORMAL_N :
			// A locked normal level has no intro; if it is the last level, the marker is
			// deactivated until UnLockLevel turns it back on.
			LevelName = null;
			StopName_Stone = M_Functions.Level_Normal_N_out;;
			m_Text_Level.color = Color_Normal_N;

			if(m_levelCount == M_GameData.getLastLevel()){
				gameObject.SetActive(false);
			}

			break;

		default:
			break;
		}

		if (isBoss) {
			m_AStone.skeletonDataAsset = m_BossLevelAssetes;
			// Reset runs before the animation call and the End subscription, so both act on the
			// state built from the boss asset.
			m_AStone.Reset();
		}

		if(LevelName != null){
			// Intro animations play on track 1.
			m_AStone.state.SetAnimation (1, LevelName, false);
		}
		// The End handler is added on every setLevel call, a locked normal level's too, so its
		// unlock and exit animations reach state_End. If setLevel runs twice on the same marker,
		// state_End will fire more than once per animation.
		m_AStone.state.End += state_End;
		
		m_Text_Level.text = LevelCount.ToString ();
		//根據數字的長短來換行
		if (LevelCount > 99) {
			m_Text_Level.transform.localPosition = new Vector2 (5, -48);
			m_Text_Level.transform.localScale = new Vector2 (0.42f, 0.42f);
		} else if (LevelCount > 9) {
			m_Text_Level.transform.localPosition = new Vector2 (5, -78);
			m_Text_Level.transform.localScale = new Vector2 (0.54f, 0.54f);
		} else {
			m_Text_Level.transform.localPosition = new Vector2 (0, -108);
			m_Text_Level.transform.localScale = new Vector2 (0.68f, 0.68f);
		}
		
		//漸層淡入
		MyDotweenAdd.FadeFrom(m_Text_Level.gameObject,0,0.2f,Ease.Linear);
		
		// Reads the saved state, which already holds any promotion above. Stars are hidden while a
		// new level opens for the level just before the last one, unless (LevelCount+10)%20 is 0.
		// With last level 16, level 15 gives 25%20=5 and its stars are hidden. With last level 11,
		// level 10 gives 0 and its stars are kept.
		if (M_GameData.getLevelState (LevelCount) == M_LevelState.BOSS_N 
		    || M_GameData.getLevelState (LevelCount) == M_LevelState.NORMAL_N 
		    || (M_GameData.getIsOpenNewLevel () && m_levelCount == M_GameData.getLastLevel () - 1 && (LevelCount + 10 )% 20 != 0)) {
			
			Star1.SetActive(false);
			Star2.SetActive(false);
			Star3.SetActive(false);
			
			
		} else {
			// Static star images start hidden; tryShiningStar shows them only for stars that are
			// not new.
			Star1.transform.FindChild("StarImg").gameObject.SetActive(false);
			Star2.transform.FindChild("StarImg").gameObject.SetActive(false);
			Star3.transform.FindChild("StarImg").gameObject.SetActive(false);
			
			// Example: StarCount 2 shows Star1 and Star2 and deactivates Star3.
			if(StarCount > 0){
				tryShiningStar(Star1,m_AStar1,isNew);
			}else{
				Star1.SetActive(false);
			}
			
			if(StarCount > 1){
				tryShiningStar(Star2,m_AStar2,isNew);
			}else{
				Star2.SetActive(false);
			}
			
			if(StarCount > 2){
				tryShiningStar(Star3,m_AStar3,isNew);
			}else{
				Star3.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// 小星星閃動
	/// </summary>
	/// <param name="StarOBJ">星星</param>
	/// <param name="Star">星星的script物件</param>
	/// <param name="isNew">是不是新獲得的 true 為動畫 false 為靜止</param>
	void tryShiningStar(GameObject StarOBJ,SkeletonAnimation Star,bool isNew) {
		StarOBJ.SetActive(true);
		if (isNew) {
			// A new star draws at order 120 while it shines; changeStarLayer lowers it to 10 after
			// 1.6 seconds.
			StarOBJ.GetComponent<MeshRenderer> ().sortingOrder = 120;
			Star.state.SetAnimation (1, M_Functions.Star_Shining_in_map, false);
			//點亮音效
			MapSounds.Instance.PlayAudio (M_Functions.M_AudioName.collect_star);
			// When the shine ends, state_End starts the looping shine on track 2.
			Star.state.End += state_End;
			StartCoroutine(changeStarLayer(StarOBJ));
		} else {
			// A star that is not new hides its Spine mesh and shows the StarImg child instead.
			Star.GetComponent<MeshRenderer>().enabled = false;
			Star.transform.FindChild("StarImg").gameObject.SetActive(true);
		}
	}


	/// <summary>
	/// 改變星星的深度
	/// </summary>
	/// <returns>時間</returns>
	/// <param name="Star">星星</param>
	IEnumerator changeStarLayer(GameObject Star){

		yield return new WaitForSeconds(1.6f);
		Star.GetComponent<MeshRenderer> ().sortingOrder = 10;

	}



	/// <summary>
	/// 關閉關卡
	/// </summary>
	public void closeLevel(){
		StartCoroutine (close ());
	}

	/// <summary>
	/// 關閉關卡的協程
	/// </summary>
	/// <returns>時間</returns>
	IEnumerator close(){
		// A random delay of 0 to 0.5 seconds staggers markers that close together.
		yield return new WaitForSeconds (Random.Range (0f, 0.5f));

		
		// Exit animations use track 3; their end destroys the marker in state_End.
		m_AStone.state.SetAnimation (3, StopName_Stone, false);
		

		MyDotweenAdd.FadeTo(m_Text_Level.gameObject,0,0.15f,Ease.Linear);


		//一般關卡沒有 “開啟關卡時關起來的動畫”以及“關閉關卡時的Animtion Index” , 所以調整一下
		if(StopName_Stone == M_Functions.Level_Normal_P_out){
			m_AStone.GetComponent<MeshRenderer>().enabled = true;
			m_LevelImg.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// 動畫結束時的是令
	/// </summary>
	/// <param name="state">AnimationState</param>
	/// <param name="trackIndex">Animtion Index</param>
	void state_End (Spine.AnimationState state, int trackIndex){
		
		//星星閃完換星星閃loop
		if (state.GetCurrent (trackIndex).ToString () == M_Functions.Star_Shining_in_map) {
			state.SetAnimation (2, M_Functions.Star_Shining_loop_map, true);
			//關卡開啟換圖片
		} else if (state.GetCurrent (trackIndex).ToString () == M_Functions.Level_Normal_P_in 
		           || state.GetCurrent (trackIndex).ToString () == M_Functions.Level_Normal_unlock) {
			m_AStone.GetComponent<MeshRenderer>().enabled = false;
			m_LevelImg.SetActive(true);
			//Boss解鎖之後換loop
		} else if (state.GetCurrent (trackIndex).ToString () == M_Functions.Level_BOSS_P_in 
		           || state.GetCurrent (trackIndex).ToString () == M_Functions.Level_BOSS_unlock) {
			state.SetAnimation (2, M_Functions.Level_BOSS_P_loop, true);
		
		} else if (state.GetCurrent (trackIndex).ToString () == M_Functions.Level_BOSS_N_in) {
			state.SetAnimation (2, M_Functions.Level_BOSS_N_loop, true);
			//關卡關閉則銷毀
		} else if (state.GetCurrent (trackIndex).ToString () == M_Functions.Level_Normal_N_out 
		           || state.GetCurrent (trackIndex).ToString () == M_Functions.Level_Normal_P_out   
		           || state.GetCurrent (trackIndex).ToString () == M_Functions.Level_BOSS_P_out 
		           || state.GetCurrent (trackIndex).ToString () == M_Functions.Level_BOSS_N_out) {
			// Any exit animation ending, locked or open, normal or boss, removes the marker.
			Destroy(gameObject);
			
			
		}
		
	}

	/// <summary>
	/// 打開關卡的協程
	/// </summary>
	/// <returns>時間</returns>
	public IEnumerator OpenLevel(){

		// If the next level is already open, the coroutine yields once and does nothing. Otherwise
		// it lights each earned star in order, with a 0.2 to 0.4 second gap between them.
		if(M_GameData.getLevelState(m_levelCount+1) == M_LevelState.BOSS_P
		   ||	M_GameData.getLevelState(m_levelCount+1) == M_LevelState.NORMAL_P){
			yield return 0;
		}else{

		
			//關卡的星星數量
			int StarCount = M_GameData.getLevelStar (m_levelCount);
			
			//有幾顆星星就按順序開啟
			if (StarCount > 0) {
				Star1.SetActive (true);
				tryShiningStar (Star1, m_AStar1, true);
				yield return new WaitForSeconds (Random.Range (0.2f, 0.4f));
			}
			if (StarCount > 1) {
				Star2.SetActive (true);
				tryShiningStar (Star2, m_AStar2, true);
				yield return new WaitForSeconds (Random.Range (0.2f, 0.4f));
			}
			if (StarCount > 2) {
				Star3.SetActive (true);
				tryShiningStar (Star3, m_AStar3, true);
				yield return new WaitForSeconds (Random.Range (0.2f, 0.4f));
			}
		
		}



	}

	/// <summary>
	/// 解鎖關卡
	/// </summary>
	public void UnLockLevel(){
		// Only locked states change: the open state is saved, the exit animation is switched, and
		// the unlock animation plays on track 4, whose end state_End handles.
		switch (M_GameData.getLevelState (m_levelCount)) {
		case M_LevelState.BOSS_N :
			M_GameData.setLevelState(m_levelCount,M_LevelState.BOSS_P);
			StopName_Stone = M_Functions.Level_BOSS_P_out;
			m_AStone.state.SetAnimation (4, M_Functions.Level_BOSS_unlock, false);
			m_Text_Level.color = Color_Boss_P;
			MapSounds.Instance.PlayAudio(M_Functions.M_AudioName.New_Level_Show);
			break;
		case M_LevelState.NORMAL_N :
			// The marker is reactivated because setLevel deactivates a locked normal marker for
			// the last level.
			gameObject.SetActive(true);
			M_GameData.setLevelState(m_levelCount,M_LevelState.NORMAL_P);
			StopName_Stone = M_Functions.Level_Normal_P_out;
			m_AStone.state.SetAnimation (4, M_Functions.Level_Normal_unlock, false);
			m_Text_Level.color = Color_Normal_P;
			MapSounds.Instance.PlayAudio(M_Functions.M_AudioName.New_Level_Show);
			break;
		default:
			break;
		}
	}

	
}
