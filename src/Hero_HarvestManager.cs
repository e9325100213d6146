/*
 * Runs the harvest sequence around a Spine character. Start hooks the Spine End and Event
 * callbacks and plays two sounds. The "yuanjian" event turns harvest mode on and returns the game
 * to playing, and the end of "ruchang" starts "xunhuan" looping. HarvestEnd plays "tuichang",
 * whose end opens the victory popup and destroys this object, while Update fades a "Curtain"
 * sprite out.
 */
using UnityEngine;
using Spine;
using DG.Tweening;

public class Hero_HarvestManager : MonoBehaviour {

    SkeletonAnimation m_animation;
    SpriteRenderer m_Curtain;

    float m_fadeTime = 2f;
    float color_a = 0.6f;
	// Use this for initialization
	void Start () {
        
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.Event += new Spine.AnimationState.EventDelegate(state_Event);
        m_animation.state.End += new Spine.AnimationState.StartEndDelegate(state_End);
        m_Curtain = transform.FindChild("Curtain").GetComponent<SpriteRenderer>();
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.HarvestCharging);
        LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_VictoryTag);
    }

    void state_End(Spine.AnimationState state, int trackIndex)
    {
        if (state.GetCurrent(trackIndex).ToString() == "ruchang")
        {
            m_animation.state.SetAnimation(1, "xunhuan", true);
        }
        else if (state.GetCurrent(trackIndex).ToString() == "tuichang")
        {
            M_GamePlay.Instance.StartPopupVictory();

            Destroy(gameObject);
        }
    }

    void state_Event(Spine.AnimationState state, int trackIndex, Spine.Event e)
    {
        if (e.ToString() == "yuanjian")
        {
            M_GamePlay.Instance.isHarvest = true;
            LevelManager.Instance.ResetRate();
            M_GamePlay.Instance.m_gameState = M_GameState.playing;
            LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.HarvestBoom);
            LevelSounds.Instance.PlayMusic(M_MusicIndex_Level.Bonus);
        }
    }
    public void HarvestEnd()
    {
        m_animation.state.SetAnimation(2, "tuichang", false);
    }
	// Update is called once per frame
	void Update () {
        if (m_fadeTime > 0)
        {
            m_fadeTime -= Time.deltaTime;
            if (m_fadeTime < 0)
            {
                // Clamping to 0 makes the last frame write alpha exactly 0, after which the outer
                // check stops the updates.
                m_fadeTime = 0;
            }
            var m_color = m_Curtain.color;
            // Alpha falls linearly from 0.6 to 0 over 2 s; with 1 s left it is 0.6 * 0.5 = 0.3.
            m_color.a = color_a * (m_fadeTime / 2);
            m_Curtain.color = m_color;
        }
	
	}
}
