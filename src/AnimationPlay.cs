/*
 * Forwards mouse presses and releases on a board item's child collider to M_GamePlay, passing the
 * parent object. During a guided step, input is ignored on items whose parent local position lies
 * outside the LevelManager guide rectangle. Presses reach ClickItem only while the state is
 * playing; releases reach ClickUp in the playing or useTools state.
 */
using UnityEngine;

public class AnimationPlay : MonoBehaviour {

    Animation animation;
    Transform m_tranform;
    Transform m_NormalTransform;

    LevelManager m_levelManager;
	// Use this for initialization
	void Start () {
        try
        {
            animation = GetComponent<Animation>();
        }
        catch { }

        m_tranform = transform;

        m_levelManager = LevelManager.Instance;
	}
    
    void OnMouseDown()
    {
        Vector2 m_pos = m_tranform.parent.localPosition;
        if (m_levelManager.isGuiding)
        {
            // The bounds are inclusive, so a position exactly on ActivePosMin_Guide or
            // ActivePosMax_Guide still counts as inside.
            if (m_pos.x < m_levelManager.ActivePosMin_Guide.x || m_pos.x > m_levelManager.ActivePosMax_Guide.x || m_pos.y < m_levelManager.ActivePosMin_Guide.y || m_pos.y > m_levelManager.ActivePosMax_Guide.y)
            {
                return;
            }
        }
        if (M_GamePlay.Instance.m_gameState == M_GameState.playing)
        {
            M_GamePlay.Instance.ClickItem(transform.parent.gameObject, transform.parent.localPosition);
        }
    }
    void OnMouseUp()
    {
        Vector2 m_pos = m_tranform.parent.localPosition;
        if (m_levelManager.isGuiding)
        {
            if (m_pos.x < m_levelManager.ActivePosMin_Guide.x || m_pos.x > m_levelManager.ActivePosMax_Guide.x || m_pos.y < m_levelManager.ActivePosMin_Guide.y || m_pos.y > m_levelManager.ActivePosMax_Guide.y)
            {
                return;
            }
        }
        if (M_GamePlay.Instance.m_gameState == M_GameState.playing || M_GamePlay.Instance.m_gameState == M_GameState.useTools)
        {
            M_GamePlay.Instance.ClickUp(transform.parent.gameObject);
        }
    }
}
