/*
 * Runs the next-chapter button: Start picks its looping animation from the map index and unlock
 * state, and a click either starts the unlock animation or, once the chapter is done, closes the
 * map and loads the next one. When "GO_W_jiesuo" ends, state_End records the unlock, moves the
 * last level from its _N state to its _P state, and at level 11 opens a guide and locks the map.
 * isUnlockIng and isMoving block repeated clicks.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 下一大关 火箭
/// </summary>
public class NextButton : MonoBehaviour
{
    private SkeletonAnimation m_animation;
    private bool isUnlockIng, isMoving;
    private GameObject[] m_Helpers;
    public MapsManager m_mapManager;
    public GameObject m_UnlockCanvas, m_GuideCavas;
    public SkeletonDataAsset m_ComingSoonAssetes;

    private AsyncOperation async = null;
    void Start()
    {
        m_animation = GetComponent<SkeletonAnimation>();
        m_animation.state.End += new Spine.AnimationState.StartEndDelegate(state_End);

        if (M_GameData.getMapIndex() == M_Functions.MaxMapIndex)
        {
            m_animation.skeletonDataAsset = m_ComingSoonAssetes;
            m_animation.Reset();
            // On the last map the button gets a different skeleton and loops "GO_W_xunhuan2".
            m_animation.state.SetAnimation(1, "GO_W_xunhuan2", true);
        }
        else if (M_GameData.getMapIndex() + 1 >= M_GameData.GetLockMap())
        {
            m_animation.state.SetAnimation(0, "GO_W_xunhuan", true);
        }
        else
        {
            m_animation.state.SetAnimation(0, "GO_zhangjie_xunhuan", true);
        }
    }

    private void state_End(Spine.AnimationState state, int trackIndex)
    {
        if (state.GetCurrent(trackIndex).ToString() == "GO_W_jiesuo")
        {
            m_animation.state.SetAnimation(3, "GO_zhangjie_xunhuan", true);
            isUnlockIng = false;
            M_GameData.UnlockMap();
            switch (M_GameData.getLevelState(M_GameData.getLastLevel()))
            {
                case M_LevelState.BOSS_N:
                    M_GameData.setLevelState(M_GameData.getLastLevel(), M_LevelState.BOSS_P);
                    break;
                case M_LevelState.NORMAL_N:
                    M_GameData.setLevelState(M_GameData.getLastLevel(), M_LevelState.NORMAL_P);
                    break;
            }
            if (M_GameData.getLastLevel() == 11)
            {
                M_GuideInfo m_newInfo = new M_GuideInfo();
                // The guide window is placed from the button's position: (320, 0, 0) becomes (6,
                // 4, 4).
                m_newInfo.WindowPos = transform.position / 160 + Vector3.one * 4;
                m_newInfo.WindowScale = Vector2.one * 3;
                m_newInfo.GuideText = "Let's start new adventure";
                m_newInfo.FingerMod = 1;
                m_newInfo.FingerStartPos = m_newInfo.WindowPos;
                m_newInfo.EndMod = 1;
                GameObject m_guideCanvas = Instantiate(m_GuideCavas, Vector2.zero, Quaternion.identity) as GameObject;
                m_guideCanvas.GetComponent<GuideInMapManager>().InitGuideCanvas(m_newInfo);
                m_mapManager.LockMap();
            }
        }
    }

    void OnMouseUp()
    {
        if (isMoving) return;
        if (isUnlockIng) return;
        if (M_GameData.getMapIndex() == M_Functions.MaxMapIndex)
        {
            Debug.Log("最后一章");
        }
        else
        {
            // Clicks within 0.5 s of the previous one are dropped.
            if (Common_Expand.isTimeLock("isMapNextClick", 0.5f)) return;
            // Integer division sets the chapter threshold: (lastLevel + 9) / 20 > mapIndex needs
            // lastLevel ≥ 20 × mapIndex + 11, so level 11 opens map 0's button and level 31 opens
            // map 1's.
            if ((M_GameData.getLastLevel() + 9) / 20 > M_GameData.getMapIndex() && M_GameData.getMapIndex() + 1 >= M_GameData.GetLockMap())
            {
                Unlock();
            }
            else if ((M_GameData.getLastLevel() + 9) / 20 > M_GameData.getMapIndex() && M_GameData.getMapIndex() != M_Functions.MaxMapIndex || M_Functions.IsTestMod)
            {
                m_mapManager.ChangeMap();
                Common_Expand.delayCall(this, () =>
                {
                    // After a 1 s delay for ChangeMap's animations, the map index is raised
                    // (capped at the last map) and the loading canvas starts.
                    if (M_GameData.getMapIndex() < M_Functions.MaxMapIndex) M_GameData.setMapIndex(M_GameData.getMapIndex() + 1);
                    GameObject m_loading = Instantiate(MapSource.Instance.m_LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
                    m_loading.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingNextMap, M_Functions.RandomLoading);
                    m_loading.GetComponent<LoadingManager>().m_nextButton = this;
                }, 1f);
                // The button shrinks and slides 2500 units right while the transition runs, and
                // isMoving ignores further clicks.
                isMoving = true;
                transform.DOScale(Vector2.zero, 1);
                transform.DOMove(transform.position + Vector3.right * 2500, 3);
            }
        }
    }

    public void LoadLevelSence()
    {
        StartCoroutine(loadSence());
    }

    IEnumerator loadSence()
    {
        // Reloads "MapSence" without blocking, so the new map index takes effect.
        async = Application.LoadLevelAsync("MapSence");
        yield return async;
    }

    public void Unlock()
    {
        // Starts the unlock animation; state_End finishes the unlock and clears isUnlockIng when
        // it ends.
        m_animation.state.SetAnimation(2, "GO_W_jiesuo", false);
        isUnlockIng = true;
        if (M_GameData.getLastLevel() == 11)
        {
            m_mapManager.LockMap();
        }
    }
}
