/*
 * Plays a one-shot Spine animation on track 1 and turns its named events into gameplay calls.
 * Callers pick a setAnimation overload, which stores the context (item index, target position,
 * skill, blood manager) that state_Event reads later. "launch" resets explosion items once per
 * pooled use, "tihuan" applies the skill in m_skillIndex at the stored position, and "JX" and "KX"
 * fill or damage the blood bar. ResetPoolItem clears the once-only launch guard, so a respawned
 * pooled object can launch again.
 */
using UnityEngine;
using Spine;
using AnimationState = Spine.AnimationState;

public class MultyExPlosionEffect : MonoBehaviour
{

    private SkeletonAnimation m_animation;
    private Vector2 m_LightingTargetPos;
    private int index;
    private M_CollegeSkillIndex m_skillIndex;
    private BloodManager m_Blood;
    private bool isReset;

    // Use this for initialization
    void Start()
    {
        m_animation = GetComponent<SkeletonAnimation>();
        // Start and the setAnimation overloads each take off the End handler before adding it,
        // so it is subscribed once whichever runs first.
        m_animation.state.End -= new AnimationState.StartEndDelegate(state_End);
        m_animation.state.End +=new AnimationState.StartEndDelegate(state_End);
        m_animation.state.Event += state_Event;
    }
    void state_Event(AnimationState state, int trackIndex, Spine.Event e)
    {
        // Events are matched by their string form against the event names used in the animations.
        switch (e.ToString())
        {
            case "launch":
                // The guard lets the item reset run only once until ResetPoolItem clears it, even
                // if "launch" fires again.
                if (isReset)
                {
                    break;
                }
                isReset = true;

                // The animation playing on the event's track decides the call: for
                // "jiesuan_shandian" the reset runs as a coroutine with the extra true argument;
                // otherwise it is called directly.
                if (state.GetCurrent(trackIndex).ToString() == "jiesuan_shandian")
                {
                    StartCoroutine(M_GamePlay.Instance.resetFiveMarchExplosionItems(index, m_LightingTargetPos,true));
                }
                else
                {
                    M_GamePlay.Instance.resetFiveMarchExplosionItems(index, m_LightingTargetPos);
                }
                LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Explosion_Five_ER);
                break;
            case "tihuan":
                // m_skillIndex is set only by the overload that takes M_CollegeSkillIndex; a value
                // not listed here does nothing.
                switch (m_skillIndex)
                {
                    case M_CollegeSkillIndex.Skill_2_CreateSquareMarch:

                        LevelManager.Instance.CollegeSkill_CreateSquareMarch(m_LightingTargetPos);
                        break; 
                    case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:

                        LevelManager.Instance.CollegeSkill_Create4March_C(m_LightingTargetPos);
                        break;
                    case M_CollegeSkillIndex.Skill_5_CleanIce:

                        LevelManager.Instance.CollegeSkill_CleanIce(m_LightingTargetPos);
                        break;
                    case M_CollegeSkillIndex.Skill_6_CleanBlock:

                        LevelManager.Instance.CollegeSkill_CleanBlock(m_LightingTargetPos);
                        break;
                    case M_CollegeSkillIndex.Skill_7_CleanBook:

                        LevelManager.Instance.CollegeSkill_CleanBook(m_LightingTargetPos);
                        break;
                    case M_CollegeSkillIndex.Skill_8_CleanSantaGift:

                        LevelManager.Instance.CollegeSkill_CleanSantaGift(m_LightingTargetPos);
                        break;
                    case M_CollegeSkillIndex.Skill_9_CleanLock:

                        LevelManager.Instance.CollegeSkill_CleanLock(m_LightingTargetPos);
                        break;
                    case M_CollegeSkillIndex.Skill_10_CleanScorchedPlace:

                        LevelManager.Instance.CollegeSkill_CleanScorchedPlace(m_LightingTargetPos);
                        break;
                    case M_CollegeSkillIndex.Skill_11_BreakDragonEgg:

                        LevelManager.Instance.CollegeSkill_HatchDragonEgg(m_LightingTargetPos);
                        break;
                    default:
                        break;
                }
                break;
            case "JX":

                m_Blood._DoFill();
                break;
            case "KX":
                // Damage is skipped when no blood manager was given.
                if (m_Blood!=null)
                {
                    m_Blood._DoDamage();
                }
                
                break;
            default:
                break;
        }
    }

        //真正的技能释放
        public void setAnimation(string m_action,BloodManager m_blood)
        {
            m_Blood = m_blood;
            // The component is fetched here as well as in Start, because a freshly spawned object
            // can be told to animate before its Start has run.
            m_animation = GetComponent<SkeletonAnimation>();
            // Track 1 is used for one-shot effects; state_End puts the follow-up loops on track 2.
            m_animation.state.SetAnimation(1, m_action, false);
        }

    public void setAnimation(string m_action)
    {
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.SetAnimation(1, m_action, false);
        m_animation.state.End -= new AnimationState.StartEndDelegate(state_End);
        m_animation.state.End += new AnimationState.StartEndDelegate(state_End);
        // A new AniamtionAction is created only to read the lighting_5 name. When it matches, the
        // speed becomes a random 0.9 to 1.1 times 0.5, so between 0.45 and 0.55: about half speed,
        // varying between instances.
        if (m_action == new M_Functions.AniamtionAction().lighting_5)
        {
            m_animation.timeScale = UnityEngine.Random.Range(0.9f, 1.1f) * 0.5f;
        }
    }

    public void setAnimation(string m_action,Vector2 m_targetPos,M_CollegeSkillIndex m_skill)
    {
        // Skill and target are kept for the "tihuan" event, which fires later in the animation.
        this.m_skillIndex = m_skill;
		this.m_LightingTargetPos = m_targetPos;
		m_animation = GetComponent<SkeletonAnimation>();
		m_animation.state.SetAnimation(1, m_action, false);
        m_animation.state.End -= new AnimationState.StartEndDelegate(state_End);
        m_animation.state.End += new AnimationState.StartEndDelegate(state_End);
        if (m_action == new M_Functions.AniamtionAction().lighting_5)
        {
            m_animation.timeScale = UnityEngine.Random.Range(0.9f, 1.1f) * 0.5f;
        }
    }

    public void setAnimation(int n, Vector2 m_targetPos)
    {
        // Passing false means the lighting_5 animation plays.
        setAnimation(n, m_targetPos, false);
    }

    public void setAnimation(int n,Vector2 m_targetPos,bool isHarvest)
    {
        // Index and target are read later by the "launch" event.
        this.index = n;
        this.m_LightingTargetPos = m_targetPos;
        m_animation = GetComponent<SkeletonAnimation>();
        string m_ani = "";
        if (isHarvest)
        {
            m_ani = new M_Functions.AniamtionAction().harvestLightning;
        }
        else
        {
            m_ani = new M_Functions.AniamtionAction().lighting_5;
        }
        m_animation.state.SetAnimation(1, m_ani, false);
        m_animation.state.End -= new AnimationState.StartEndDelegate(state_End);
        m_animation.state.End += new AnimationState.StartEndDelegate(state_End);
        // Unlike the string overloads, this one randomizes the speed whichever animation was
        // chosen.
        m_animation.timeScale = UnityEngine.Random.Range(0.9f, 1.1f) * 0.5f;
    }

    void state_End(AnimationState state, int trackIndex)
    {
        // GetCurrent(trackIndex) is the entry that just ended. The two entry animations chain into
        // their looping versions on track 2, which keeps the object alive. Any other ending
        // destroys the GameObject.
        if (state.GetCurrent(trackIndex).ToString()=="L_ruchang")
        {
            m_animation.state.SetAnimation(2, "L_xunhuan", true);
        }
        else if (state.GetCurrent(trackIndex).ToString()=="lie_ruchang")
        {
            m_animation.state.SetAnimation(2, "lie_xunhuan", true);
        }
        else
        {
            Destroy(gameObject);    
        }
    }

    void OnMouseDown()
    {
        // Presses on the effect are passed to M_GamePlay as presses on the parent object, using
        // the parent's local position.
        M_GamePlay.Instance.ClickItem(transform.parent.gameObject, transform.parent.localPosition);
    }
    void OnMouseUp()
    {
        M_GamePlay.Instance.ClickUp(transform.parent.gameObject);
    }

    public void ResetPoolItem()
    {
        // PoolMaster.SpawnItem calls this each time it hands out a MultyExplosionEffect.
        isReset = false;
    }
}
