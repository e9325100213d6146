/*
 * Plays Spine animations and destroys the parent object once the baozha_5 animation named by
 * AniamtionAction finishes. Mouse presses are passed to M_GamePlay as presses on that parent.
 */
using UnityEngine;
using Spine;
using AnimationState = Spine.AnimationState;

public class MultyExPlosionEffect_5 : MonoBehaviour {

    SkeletonAnimation m_animation;
    int n = 1;

	// Use this for initialization
	void Start () {
        m_animation = GetComponent<SkeletonAnimation>();
         m_animation.state.End +=new AnimationState.StartEndDelegate(state_End);
	}

    void state_End(AnimationState state,int trackIndex)
    {
        if (state.GetCurrent(trackIndex).ToString()==(new M_Functions.AniamtionAction().baozha_5))
        {
            Destroy(transform.parent.gameObject);
        }
    }
	
	// Update is called once per frame
	void Update () {
	}

    public void setAnimation(string m_action,bool loop)
    {
        m_animation = GetComponent<SkeletonAnimation>();
        // n starts at 1 and grows with each call, so successive animations go to tracks 1, 2, 3
        // and stack rather than replace one another.
        m_animation.state.SetAnimation(n, m_action, loop);
        n++;
    }

    void OnMouseDown()
    {
        M_GamePlay.Instance.ClickItem(transform.parent.gameObject, transform.parent.localPosition);
    }
    void OnMouseUp()
    {
        M_GamePlay.Instance.ClickUp(transform.parent.gameObject);
    }
}
