/*
 * Plays a one-shot Spine lightning animation and, when that animation fires its "launch" event,
 * calls M_GamePlay's resetFiveMarchExplosionItems with the stored index and target point, then
 * plays an explosion sound. setAnimation must store those values before the event arrives, because
 * the event handler reads them later. The object destroys itself when an animation ends.
 */
using Spine;
using UnityEngine;
using System;

public class LightManager : MonoBehaviour {

    SkeletonAnimation m_animation;

    Vector2 m_LightingTargetPos;
    int index;
	// Use this for initialization
	void Start () {
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.End += state_End;
        m_animation.state.Event += state_Event;
    }

    void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e) {
        if (e.ToString() == "launch") {
            // Only the "jiesuan_shandian" animation goes through StartCoroutine with the extra
            // true argument.
            if (state.GetCurrent(trackIndex).ToString() == "jiesuan_shandian") {
                StartCoroutine(M_GamePlay.Instance.resetFiveMarchExplosionItems(index, m_LightingTargetPos, true));
            } else {
                M_GamePlay.Instance.resetFiveMarchExplosionItems(index, m_LightingTargetPos);
            }
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_ER);
        }
    }

    /// <summary>
    /// 闪电动画
    /// </summary>
    public void setAnimation(int n, Vector2 m_targetPos) {
        setAnimation(n, m_targetPos, false);
    }
    /// <summary>
    /// 闪电动画
    /// </summary>
    /// <param name="n">特效id</param>
    /// <param name="m_targetPos">目标点</param>
    /// <param name="isHarvest">是否是收割动画</param>
    public void setAnimation(int n, Vector2 m_targetPos, bool isHarvest) {
        index = n;
        m_LightingTargetPos = m_targetPos;
        // Fetched again here because setAnimation can run before Start, for example right after
        // instantiation.
        m_animation = GetComponent<SkeletonAnimation>();
        string action = new M_Functions.AniamtionAction().lighting_5;
        if (isHarvest) {
            action = new M_Functions.AniamtionAction().harvestLightning;
        }
        m_animation.state.SetAnimation(1, action, false);
        m_animation.state.End += state_End;
        // A random factor of 0.9 to 1.1 halved gives a playback speed of 0.45 to 0.55.
        m_animation.timeScale = UnityEngine.Random.Range(0.9f, 1.1f) * 0.5f;
    }
    void state_End(Spine.AnimationState state, int trackIndex) {
        // Fires for an animation ending on any track, so the first clip to end removes the object.
        Destroy(gameObject);

    }

}
