/*
 * Drives the dragon's Spine animations and spawns the egg-break effect. Each SetAnimation call
 * uses AnimIndex and then increments it, so every new clip goes on a fresh, higher track instead
 * of replacing the previous one. When the one-shot "baoza_2" clip from DragonCollect ends,
 * state_End starts "LD_fei" looping on the next track.
 */
using UnityEngine;
using Spine;
using DG.Tweening;

public class DragonManager : MonoBehaviour {

    SkeletonAnimation m_Aniamtion;
    Transform m_transform;
    int AnimIndex = 0;
    public GameObject DragonEggBreakEffect;
	// Use this for initialization
	void Start () {
        m_transform = transform;
        m_Aniamtion = m_transform.GetComponent<SkeletonAnimation>();
        m_Aniamtion.state.End +=new Spine.AnimationState.StartEndDelegate(state_End);
	}
	
    void state_End(Spine.AnimationState state, int trackIndex)
    {
        if (state.GetCurrent(trackIndex).ToString() == "baoza_2")
        {
            state.SetAnimation(AnimIndex++, "LD_fei", true);
        }
    }
    public void ShowDragon()
    {
        m_Aniamtion.state.SetAnimation(AnimIndex++, "LD_XH", true);
    }

    public void DragonCollect()
    {
        m_Aniamtion.state.SetAnimation(AnimIndex++, "baoza_2", false);
    }

    public void EggBreak(Vector3 m_pos)
    {
        Instantiate(DragonEggBreakEffect, m_pos, Quaternion.identity);
    }
}
