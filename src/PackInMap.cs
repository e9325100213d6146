/*
 * Drives a pack's Spine animation on the map. After "pack_RC" it loops "pack_XH", and ClosePack
 * waits 0.4 s before playing "pack_TC".
 */
using UnityEngine;
using System.Collections;

public class PackInMap : MonoBehaviour
{
    private M_VungleAds m_PackId;
    private SkeletonAnimation m_Animation;
    void Start()
    {
        m_Animation = transform.GetComponent<SkeletonAnimation>();
        m_Animation.state.End += new Spine.AnimationState.StartEndDelegate(state_End);
    }

    void state_End(Spine.AnimationState state, int trackIndex)
    {
        switch (state.GetCurrent(trackIndex).ToString())
        {
            case "pack_RC":
                m_Animation.state.SetAnimation(1, "pack_XH", true);
                break;
            case "pack_TC":
                // Destroys the parent, the pack object MapsManager created, so the whole pack
                // disappears.
                Destroy(transform.parent.gameObject);
                break;
            default:
                break;
        }
    }

    public void ClosePack()
    {
        StartCoroutine(Close());
    }

    IEnumerator Close()
    {
        yield return new WaitForSeconds(0.4f);
        m_Animation.state.SetAnimation(2, "pack_TC", false);
    }

    public void SetPack(M_VungleAds m_packId)
    {
        m_PackId = m_packId;
    }

}
