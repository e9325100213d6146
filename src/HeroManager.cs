/*
 * Hero Spine object that destroys itself when its "5moves" clip ends. On request, it publishes the
 * world position of its "Bone" child to LevelManager.m_HeroCollectPos. The End handler is attached
 * in Start, so it fires only for clips that finish after Start has run.
 */
using UnityEngine;
using DG.Tweening;
using Spine;

public class HeroManager : MonoBehaviour {

    Transform m_transform;
    SkeletonAnimation m_animation;
    bool isEmpty = true;
    
    bool isReadyToPC;
    bool isReadyToBless;
	// Use this for initialization
	void Start () {
        m_transform = transform;
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.End += new Spine.AnimationState.StartEndDelegate(state_End);
    }

    void state_End(Spine.AnimationState state, int trackIndex)
    {
        if (state.GetCurrent(trackIndex).ToString() == "5moves")
        {
            Destroy(gameObject);
        }
    }

   

	// Update is called once per frame
	void Update () {
	
	}
    public void UpdatePos()
    {
        LevelManager.Instance.m_HeroCollectPos = m_transform.FindChild("Bone").position;
    }
}
