/*
 * Spine item that is held frozen with TimeScale 0 until StartFly unfreezes it and raises its draw
 * order. setAnimation puts a clip on track 1 and keeps the state frozen. When a clip ends,
 * state_End switches to a looping flight clip built from the ended clip's name. Mouse press and
 * release go straight to M_GamePlay with the parent object.
 */
using UnityEngine;
using Spine;
using DG.Tweening;

public class Item_SquareMarchManager : MonoBehaviour {
    SkeletonAnimation m_animation;
	// Use this for initialization
	void Start () {

        m_animation = GetComponent<SkeletonAnimation>();

        m_animation.state.TimeScale = 0;
        m_animation.state.End +=new Spine.AnimationState.StartEndDelegate(state_End);
	}

    void state_End(Spine.AnimationState state, int trackIndex)
    {
        string str = state.GetCurrent(trackIndex).ToString();
        string[] strList = str.Split(new string[]{"_"},System.StringSplitOptions.RemoveEmptyEntries);
        // Clip names are split on "_". For example, when "x_qilai_y" ends, "x_feixing_y" starts
        // looping on track 2.
        if (strList[1] == "qilai")
        {
            m_animation.state.SetAnimation(2, strList[0] + "_feixing_" + strList[2], true);
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    public void StartFly()
    {
        m_animation.state.TimeScale = 1;
        // Raises the draw order to 200 while flying.
        GetComponent<MeshRenderer>().sortingOrder = 200;
    }
    public void setAnimation(string m_action)
    {
        // Also fetched here, so the method works before Start; TimeScale 0 holds the clip until
        // StartFly.
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.SetAnimation(1, m_action, false);
        m_animation.state.TimeScale = 0;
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
