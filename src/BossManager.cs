/*
 * Drives a Spine-animated boss. Start picks a skin from the current map index, hooks the end and
 * event handlers and registers itself with LevelManager. Public calls start one-shot animations on
 * separate tracks, and state_End chains each finished animation to the idle loop or to the next
 * step. Animation events call back into LevelManager and M_GamePlay, and isHurting keeps the block
 * animation from starting while the hurt animation plays.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Spine;

public class BossManager : MonoBehaviour {
	public SkeletonDataAsset[] m_Bosses;
	public GameObject m_BossFog;
	private bool isSkinChange;
	private bool isMoveMod;		// 是否为移动模式
	private bool isHurting;		// 是否处于被攻击状态

	private SkeletonAnimation m_fogAnimation, m_animation;
	private LevelManager m_levelManager;
	
	void Start () {
		int m_index = M_Functions.GetMapIndexFromLevel(M_GameData.getMapLevel());
		m_animation = GetComponent<SkeletonAnimation>();
		// Map indexes 5 and 6 swap skins, so index 5 gets "ZJ_6". Index 8 uses skin "ZJ_1" and
		// sets isSkinChange, which makes LaunchSkill spawn the fog effect.
		if(m_index == 5) m_index = 6;
		else if(m_index == 6) m_index = 5;
		if(m_index == 8) {isSkinChange = true; m_index = 1;}
		m_animation.skeleton.SetSkin("ZJ_"+m_index);
		// Slots are reset to the setup pose so the attachments of the newly set skin appear.
		m_animation.skeleton.SetSlotsToSetupPose();
		m_animation.state.Event += state_Event;
		m_animation.state.End += state_End;
		m_levelManager = LevelManager.Instance;
		m_levelManager.m_bossManager = this;
	}
	void state_End(Spine.AnimationState state, int trackIndex){
		// The finished track entry is identified by its string form, which is compared with the
		// animation names below.
		string stateName = state.GetCurrent(trackIndex).ToString();
		if(stateName == "boss_tuichang"){
			// When the exit animation ends, the boss unregisters from LevelManager and loops its
			// death animation on track 5.
			m_levelManager.m_bossManager = null;
			m_animation.state.SetAnimation(5, "boss_siwang_xunhuan", true);
		}else if(stateName == "boss_ruchang")
			m_animation.state.SetAnimation(1, "boss_xunhuan", true);
		else if(stateName == "boss_beigongji"){
			isHurting = false;
			m_animation.state.SetAnimation(1, "boss_xunhuan", true);
		}else if(stateName == "boss_jineng" || stateName == "boss_fangyu"){
			// A roll below 20 plays boss_suiji, 20 to 39 plays boss_suiji2, and anything higher
			// returns to the idle loop.
			int _random = M_Functions.RandomInt(100);
			if(_random < 20){
				m_animation.state.SetAnimation(6, "boss_suiji", false);
				LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.BOSS_Random);
			}else if(_random < 40){
				m_animation.state.SetAnimation(7, "boss_suiji2", false);
				LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.BOSS_Random);
			}else
				m_animation.state.SetAnimation(1, "boss_xunhuan", true);
		}else if(stateName == "boss_suiji" || stateName == "boss_suiji2")
			m_animation.state.SetAnimation(1, "boss_xunhuan", true);
		else if(stateName == "boss_siwang")
			Destroy(this.gameObject);
		else if(stateName == "wu"){
			// The fog effect shares this handler, so the end of its "wu" animation destroys the
			// fog object.
			if(m_fogAnimation != null)
				Destroy(m_fogAnimation.gameObject);
		}
	}
	void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e){
		string EventName = e.ToString();
		if(EventName == "shifa")		// 发射特效
			m_levelManager.LaunchBossSkill();
		else if(EventName == "zhenpin")	// 方块震粉
			M_GamePlay.Instance.setBossPos();
		else if(EventName == "BOSS"){
			// This event swaps to skin "ZJ_8" late in the animation, and the slots are reset again
			// so the new skin shows.
			m_animation.skeleton.SetSkin("ZJ_8");	// 最后更换装备--解决万圣节BOSS中间的遮挡问题--关闭和中间方块重叠
			m_animation.skeleton.SetSlotsToSetupPose();
		}
	}

	public void BeHurt(){
		isHurting = true;
		m_animation.state.SetAnimation(2, "boss_beigongji", false);
	}

	public void BlockHurt(){
		// The block animation is skipped while the hurt animation is running. isHurting clears
		// when boss_beigongji ends.
		if(isHurting)
			return;
		m_animation.state.SetAnimation(8, "boss_fangyu", false);
	}

	public void LaunchSkill(){
		if(isSkinChange){	// 雾气的特效层
			GameObject m_effect = (GameObject)Instantiate(m_BossFog, transform.position, Quaternion.identity);
			m_fogAnimation = m_effect.GetComponent<SkeletonAnimation>();
			// The fog's end and event callbacks are routed to the boss's own handlers.
			m_fogAnimation.state.End += state_End;
			m_fogAnimation.state.Event += state_Event;
		}
		m_animation.state.SetAnimation(3, "boss_jineng", false);
	}
	
	public void BeKilled(bool isLastBossInMap){
		// IsBossDead becomes true 0.6 s after this call, whatever the length of the death or exit
		// animation.
		StartCoroutine(BossDead());
		if(isLastBossInMap)
			m_animation.state.SetAnimation(4, "boss_siwang", false);
		else
			m_animation.state.SetAnimation(4, "boss_tuichang", false);
	}

	IEnumerator BossDead(){
		yield return new WaitForSeconds(0.6f);
		m_levelManager.IsBossDead = true;
	}

	public void MovePosition(Vector2 m_Pos){
		isMoveMod = true;
		// Tweens to the target over 0.8 s.
		transform.DOMove(m_Pos, 0.8f);
	}
}
