/*
 * Destroys the GameObject as soon as any Spine animation on its skeleton reports End, so the
 * effect lives for one play.
 */
using UnityEngine;
using Spine;

public class DragonEggEffect : MonoBehaviour {

    SkeletonAnimation m_Aniamtion;

	// Use this for initialization
	void Start () {
        m_Aniamtion = transform.GetComponent<SkeletonAnimation>();
        m_Aniamtion.state.End +=new Spine.AnimationState.StartEndDelegate(state_End);
	}

    void state_End(Spine.AnimationState state, int trackIndex)
    {
        Destroy(gameObject);
    }
}
