/*
 * Builds the chapter map screen from M_GameData: it reads the current map index and level layout,
 * creates one Level prefab per entry, and reveals the levels already reached after short random
 * delays. Start places the Step marker on the player's current level, scrolls the map so that
 * level is in view, and starts the unlock sequence (OpenNextLevel, then StepToNextLevel) when a
 * new level has just opened. Clicks go through addListener to OnButtonClick, which opens level,
 * test, screenshot or pack popups. isGoingNextLevel, isMapLock2 and isPopupOpened gate input and
 * ScrollRect dragging, and pack popups report back through TryStepToNextLevel.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class MapsManager : MonoBehaviour
{
    //Level数据
    #region Levels
    private Transform m_transform;
    /// <summary>
    /// One instantiated Level prefab per entry of the map's level data, in data order; index i
    /// holds global level preLevelInMap + i + 1.
    /// </summary>
    private GameObject[] Levels;
    public GameObject m_PopupCanvas;
    public GameObject Step;
    public GameObject Level;
    public GameObject LoadingImg;
    public GameObject Pack;
    public GameObject PackPopup;
    public GameObject SpecialOffer;
    private GameObject m_loadingImg;
    //背景资源:MapsAssetes
    public SkeletonDataAsset[] m_MapsAssetes;
    //控制交互
    private bool isGoingNextLevel = false, isTurnNext = false;
    /// <summary>
    /// Offset of the Step marker from the level object it is attached to.
    /// </summary>
    private Vector3 stepPos = new Vector3(-137, 112);
    private float waitToTurnNext = 5;
    public GameObject NextMapButton;
    //测试通关
    public GameObject TestLevel;
    private int mapIndex;
    /// <summary>
    /// Number of levels in earlier maps; subtracting it turns a global level number into a position
    /// in Levels, e.g. with 20 earlier levels, level 25 is Levels[4].
    /// </summary>
    private int preLevelInMap;
    //Spine，MapAnimation
    private SkeletonAnimation m_MapAnimaiton;
    private Transform m_LevelsTransform;
    private GameObject ExMapButton;

    //光圈资源
    public GameObject m_Helper;
    private GameObject m_CollegePickUI;
    Color m_PositiveColor_star = new Color(1, 1, 1, 1);
    Color m_NegativeCilor_star = new Color(55f / 255, 37f / 255, 191f / 255, (float)122 / 255);
    Color m_PositiveColor_image = new Color(181f / 255, 16f / 255, 211f / 255, 1);
    Color m_PositiveColor_text = new Color((float)192 / 255, 1, 0, 1);
    Color m_NegativeColor_image = new Color(21f / 255, (float)153 / 255, (float)181 / 255, 0.7f);
    Color m_NegativeColor_text = new Color((float)129 / 255, (float)204 / 255, (float)184 / 255, 0.7f);
    ArrayList m_HelperManagers = new ArrayList();
    Vector2[] m_HelperPoses = new Vector2[3] { new Vector2(-140, 180), new Vector2(0, 180), new Vector2(140, 180) };
    private bool isWaitToUnlockMap = false;

    //PackID
    private ArrayList m_PackGameObjects = new ArrayList();
    /// <summary>
    /// Runs parallel to m_PackGameObjects: entry i here is the ad id of pack object i there, so
    /// both lists are always added to and removed from at the same index.
    /// </summary>
    private ArrayList m_PackAdsID = new ArrayList();
    /// <summary>
    /// Set when a pack popup opens and cleared by TryStepToNextLevel, so only one pack popup can be
    /// open at a time.
    /// </summary>
    private bool isPopupOpened = false;
    #endregion
    //截图按钮
    GameObject ScreenShot;

    //章节导航数据
    #region navdata
    private bool isMapLock2 = false;
    /// <summary>
    /// Bound for the map container's x position, reassigned to 1400 on every Update.
    /// </summary>
    int MaxPosX;
    #endregion
    #region 工具方法

    void Start()
    {
        UIMovement.GetInstance();
        M_GameData.CheckPreitem();
        // When set, StepToNextLevel opens the popup of the new level after the marker has moved.
        isTurnNext = M_GameData.getTurnNextLevel();
        mapIndex = M_GameData.getMapIndex();
        m_transform = transform.FindChild("Scaler").FindChild("Panel").FindChild("MapChild");
        m_LevelsTransform = m_transform.FindChild("map_Level").FindChild("Levels");
        //根据配置文件初始化关卡数目
        ArrayList mapsdata = M_GameData.ReadMapLevels((M_FightMaps)mapIndex);
        // The level count comes from the map data, so every later index check depends on this
        // length.
        Levels = new GameObject[mapsdata.Count];
        for (int i = 0; i < mapsdata.Count; i++)
        {
            Vector2 m_pos = ((M_Functions.MapLevelData)mapsdata[i]).LevelPos;
            Levels[i] = Instantiate(Level, Vector2.zero, Quaternion.identity) as GameObject;
            Levels[i].transform.parent = m_LevelsTransform;
            // Set after parenting so the stored position is relative to the Levels transform.
            Levels[i].transform.localPosition = m_pos;
        }

        //初始化跳过的关卡数目
        preLevelInMap = M_GameData.getPreLevelInMap(mapIndex);
        // A stored 0 for the following map counts as unset, so it is written from this map's level
        // count and this map's own offset is read again afterwards.
        if (M_GameData.getPreLevelInMap(mapIndex + 1) == 0)
        {
            M_GameData.setPreLevelInMap(mapIndex + 1, Levels.Length);
            preLevelInMap = M_GameData.getPreLevelInMap(mapIndex);
        }
        GameObject m_loading = Instantiate(MapSource.Instance.m_LoadingCanvas, Vector2.zero, Quaternion.identity) as GameObject;
        m_loading.GetComponent<LoadingManager>().StartLoadedSence();
        //加载Animation
        m_MapAnimaiton = m_transform.FindChild("map_Level").FindChild("m_Map").GetComponent<SkeletonAnimation>();
        m_MapAnimaiton.skeletonDataAsset = m_MapsAssetes[mapIndex];
        m_MapAnimaiton.Reset();
        // The map animation stays frozen until MapIn sets timeScale back to 1 after 0.4 s.
        m_MapAnimaiton.timeScale = 0f;
        StartCoroutine(MapIn());
        m_MapAnimaiton.state.End += new Spine.AnimationState.StartEndDelegate(state_End);

        //初始化关卡坐标、名字和图片
        for (int i = 0; i < Levels.Length; i++)
        {
            // Every level starts hidden, and hideLevel shows only the levels already reached, each
            // after its own random delay.
            StartCoroutine(hideLevel(i, UnityEngine.Random.Range(1f, 1.3f)));
        }
        if (M_Functions.IsTestMod) addListener(TestLevel);
        else TestLevel.SetActive(false);

        //开始闪烁
        int MaxLevel = preLevelInMap + Levels.Length;
        // The next-map button loops its "go" animation only when every level here is passed, no
        // unlock is pending, this is not the last map and the next map is already unlocked.
        if (M_GameData.getLastLevel() > MaxLevel && !M_GameData.getIsOpenNewLevel() && mapIndex < M_Functions.MaxMapIndex && mapIndex + 1 < M_GameData.GetLockMap())
            NextMapButton.GetComponent<SkeletonAnimation>().state.SetAnimation(2, "GO_zhangjie_xunhuan", true);
        ExMapButton = m_transform.FindChild("map_Level").FindChild("ExMap").gameObject;
        addListener(NextMapButton);
        addListener(ExMapButton);
        // The first map has no earlier map, so the button that leads back is hidden.
        if (mapIndex == 0) ExMapButton.SetActive(false);

        bool SetParent = true;
        // The marker goes on the last reached level. With 20 earlier levels, 20 levels here and
        // last level 25, it goes on Levels[4].
        if (M_GameData.getLastLevel() <= MaxLevel && M_GameData.getLastLevel() > preLevelInMap && !M_GameData.getIsOpenNewLevel())
        {
            Step.transform.parent = Levels[M_GameData.getLastLevel() > MaxLevel ? Levels.Length - 1 : (M_GameData.getLastLevel() - preLevelInMap - 1)].transform;
            Step.transform.localPosition = stepPos;
        }
        else if (M_GameData.getIsOpenNewLevel())
        {
            // While a level is being unlocked, the marker starts one level back so StepToNextLevel
            // can move it forward. Last level 25 gives Levels[3], and the result is clamped to 0
            // at the start of a map.
            int NeedToLockLevelIndex = M_GameData.getLastLevel() > MaxLevel ? Levels.Length - 1 : (M_GameData.getLastLevel() - preLevelInMap - 2);
            if (NeedToLockLevelIndex < 0) NeedToLockLevelIndex = 0;
            Step.transform.parent = Levels[NeedToLockLevelIndex].transform;
            Step.transform.localPosition = stepPos;
        }
        else
        {
            // No level in this map is reached yet, so the marker is hidden and scrolling falls
            // back to Levels[1].
            Step.SetActive(false);
            SetParent = false;
        }

        //缩小移动范围
        if (Levels[M_GameData.getLastLevel() > MaxLevel ? Levels.Length - 1 : (SetParent ? M_GameData.getLastLevel() - preLevelInMap - 1 : 1)].transform.localPosition.x > -580)
        {
            // The container shifts so the focus level lands near x = 70. A level at x = 500 gives
            // -430, and one at x = 1300 gives -1230, which is clamped to -1100.
            float m_targetX = 70 - Levels[M_GameData.getLastLevel() > MaxLevel ? Levels.Length - 1 : (M_GameData.getLastLevel() - preLevelInMap - 1)].transform.localPosition.x;
            int MaxMove = -1100;
            if (m_targetX < MaxMove) m_targetX = MaxMove;
            m_transform.localPosition = new Vector2(m_targetX, m_transform.localPosition.y);
        }

        //初始化精灵
        showHelper();
        //解锁新关卡
        if (M_GameData.getIsOpenNewLevel())
        {
            // An unlock in progress takes priority over the special offer.
            StartCoroutine(OpenNextLevel());
        }
        else if (M_GameData.IsfirstSpecialOfferShow && M_GameData.GetSpecialOffer())
        {
            M_GameData.IsfirstSpecialOfferShow = false;
            // The offer is checked again after GetSpecialOfferTime, and IsfirstSpecialOfferShow is
            // cleared first so this block runs only once.
            M_GameData.GetSpecialOfferTime();
            if (M_GameData.GetSpecialOffer())
            {
                StartCoroutine(_OpenSpecialOffer());
            }
        }
        InitHeadImg();

        ScreenShot = transform.FindChild("Scaler").FindChild("ScreenShot").gameObject;
        if (M_Functions.IsTestMod) addListener(ScreenShot);
        else ScreenShot.SetActive(false);

        if (M_Functions.isAdsSelfShow)
        {
            // The flag is cleared before the event is counted, so one return from an ad counts
            // once.
            M_Functions.isAdsSelfShow = false;
            Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_PlayGameAfterAdsSelf);
        }
    }
    IEnumerator _OpenSpecialOffer()
    {
        yield return new WaitForSeconds(0.5f);
        openSpecailOffer();
    }
    private void openSpecailOffer()
    {
        GameObject obj_offer = Instantiate(SpecialOffer, Vector2.zero, Quaternion.identity) as GameObject;
        // The offer object is created with its Scaler child inactive.
        obj_offer.transform.FindChild("Scaler").gameObject.SetActive(false);
    }

    public void showHelper()
    {
        // Cleared first so that calling showHelper again does not add the same helpers twice.
        m_HelperManagers.Clear();
        HelperManager[] HelpManagers = NextMapButton.transform.FindChild("Helpers").GetComponentsInChildren<HelperManager>();
        bool UnlockIconMod = false;
        // Helpers only show while the next map is still locked and this is not the last map;
        // otherwise every helper is hidden.
        if (mapIndex < M_Functions.MaxMapIndex && mapIndex + 1 >= M_GameData.GetLockMap()) UnlockIconMod = true;
        for (int i = 0; i < HelpManagers.Length; i++)
        {
            m_HelperManagers.Add(HelpManagers[i]);
            if (!UnlockIconMod)
            {
                HelpManagers[i].gameObject.SetActive(false);
            }
            else
            {
                // Helper i gets unlock info entry i, so the helper order under Helpers must match
                // the info order.
                M_MapUnlockHelperInfo m_info = M_GameData.GetMapUnlockInfo(i);
                HelpManagers[i].SetHelper(m_info);
            }
        }
    }

    public void LockMap()
    {
        // Pins the map at x = -1160 and stops dragging. Once isMapLock2 is set, OnButtonClick
        // ignores clicks and the unlock coroutines leave scrolling off; no code here clears it.
        m_transform.localPosition = new Vector2(-1160, 0);
        isMapLock2 = true;
        m_transform.parent.GetComponent<ScrollRect>().horizontal = false;
    }

    IEnumerator MapIn()
    {
        yield return new WaitForSeconds(0.4f);
        m_MapAnimaiton.timeScale = 1;
    }

    private void state_End(Spine.AnimationState state, int trackIndex)
    {
        // When the "JN_RC" animation ends, "JN_XH" loops on track 1.
        if (state.GetCurrent(trackIndex).ToString() == "JN_RC")
            state.SetAnimation(1, "JN_XH", true);
    }

    IEnumerator OpenNextLevel()
    {
        // Blocks level clicks and dragging until StepToNextLevel clears the flag.
        isGoingNextLevel = true;
        m_transform.parent.GetComponent<ScrollRect>().horizontal = false;
        int newLevel = M_GameData.getLastLevel();
        yield return new WaitForSeconds(1);
        // A new level beyond this map means the map is finished, so the next-map button plays its
        // unlock animation instead of a level opening here.
        if (newLevel > preLevelInMap + Levels.Length)
        {
            if (mapIndex < M_Functions.MaxMapIndex)
            {
                NextMapButton.GetComponent<SkeletonAnimation>().state.SetAnimation(1, "GO_W_jiesuo", false);
                // At level 11 the map is locked as well; NextButton does the same when its unlock
                // animation ends.
                if (newLevel == 11) LockMap();
            }
            M_GameData.setIsOpenNewLevel(false);
            // The wait grows with the stars of the previous level: 3 stars gives 0.3 × 3 + 1 = 1.9
            // s.
            yield return new WaitForSeconds(0.3f * M_GameData.getLevelStar(newLevel - 1) + 1f);
            if (mapIndex == 4)
            {
                // On map 4 the view tweens to x = -1162 before dragging is restored.
                m_transform.DOMoveX(-1162, 1);
                yield return new WaitForSeconds(1f);
            }
            if (!isMapLock2) m_transform.parent.GetComponent<ScrollRect>().horizontal = true;
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            // Plays the opening effect on the previous level, then unlocks the new one. With 20
            // earlier levels and new level 25, that is Levels[3], then Levels[4].
            StartCoroutine(Levels[newLevel - preLevelInMap - 2].transform.FindChild("Level").GetComponent<LevelInMap>().OpenLevel());
            yield return new WaitForSeconds(0.3f * M_GameData.getLevelStar(newLevel - 1) + 0.5f);
            Levels[newLevel - preLevelInMap - 1].transform.FindChild("Level").GetComponent<LevelInMap>().UnLockLevel();

            // When the special offer shows instead, isGoingNextLevel stays true and the step is
            // resumed later through TryStepToNextLevel.
            if (M_GameData.GetSpecialOffer() && M_GameData.IsfirstSpecialOfferShow)
            {
                M_GameData.IsfirstSpecialOfferShow = false;
                GameObject obj_offer = Instantiate(SpecialOffer, Vector2.zero, Quaternion.identity) as GameObject;
                obj_offer.GetComponent<SpecialOfferManager>().initInMap(this);
                obj_offer.transform.FindChild("Scaler").gameObject.SetActive(false);
            }
            else
            {
                StartCoroutine(StepToNextLevel(newLevel));
            }
        }
    }

    private void OpenPackPopup(M_VungleAds m_popupAdsID)
    {
        GameObject m_packPopup = Instantiate(PackPopup, Vector2.zero, Quaternion.identity) as GameObject;
        m_packPopup.GetComponent<PopupPackInMap>().InitPack(this, m_popupAdsID);
    }

    IEnumerator StepToNextLevel(int newLevel)
    {
        int MaxLevel = preLevelInMap + Levels.Length;
        Step.transform.parent = Levels[newLevel > MaxLevel ? Levels.Length - 1 : (newLevel - preLevelInMap - 1)].transform;
        // The marker only tweens when the new level is not the first of this map; the first level
        // has no earlier marker spot here.
        if (newLevel - preLevelInMap > 1)
            Step.transform.DOMove(Step.transform.parent.position + stepPos, 1.5f);
        yield return new WaitForSeconds(1);
        // The unlock flag is cleared only after the move has started, so the unlock does not
        // replay if this scene loads again.
        M_GameData.setIsOpenNewLevel(false);
        yield return new WaitForSeconds(0.25f);
        if (isTurnNext)
        {
            GameObject CV_popup = Instantiate(m_PopupCanvas, Vector2.zero, Quaternion.identity) as GameObject;
            CV_popup.GetComponent<PopupManager>().InitLevel(newLevel);
            M_GameData.setTurnNextLevel(false);
            isTurnNext = false;
        }
        // Clicks and dragging are restored only now, and dragging stays off if LockMap has run.
        isGoingNextLevel = false;
        if (!isMapLock2) m_transform.parent.GetComponent<ScrollRect>().horizontal = true;
    }

    public void TryStepToNextLevel(bool isClaimed, M_VungleAds m_adsID)
    {
        // Closing any pack or offer popup allows pack clicks again and, if an unlock is waiting,
        // finishes the marker step.
        isPopupOpened = false;
        if (isGoingNextLevel)
        {
            StartCoroutine(StepToNextLevel(M_GameData.getLastLevel()));
        }
        if (isClaimed)
        {
            for (int i = 0; i < m_PackAdsID.Count; i++)
            {
                // A claimed pack plays its close animation and is removed from both parallel lists
                // at the same index.
                if ((M_VungleAds)m_PackAdsID[i] == m_adsID)
                {
                    Debug.Log((GameObject)m_PackGameObjects[i]);
                    ((GameObject)m_PackGameObjects[i]).transform.FindChild("Pack").GetComponent<PackInMap>().ClosePack();
                    m_PackGameObjects.RemoveAt(i);
                    m_PackAdsID.RemoveAt(i);
                }
            }
        }
    }
	IEnumerator hideLevel(int LevelN, float HideTime)
    {
        Levels[LevelN].gameObject.SetActive(false);
        // A level is shown only when its index is below the number of levels reached in this map
        // (with 20 earlier levels and last level 25, indices 0 to 4), or in test mode.
        if (LevelN < M_GameData.getLastLevel() - preLevelInMap || M_Functions.IsTestMod)
        {
            yield return new WaitForSeconds(HideTime);
            Levels[LevelN].gameObject.SetActive(true);
            // Converts the index back to the global level number used by M_GameData.
            int LevelCount = preLevelInMap + LevelN + 1;
            Levels[LevelN].transform.FindChild("Level").GetComponent<LevelInMap>().setLevel(M_GameData.getLevelState(LevelCount), LevelCount, M_GameData.getLevelStar(LevelCount), false);
            addListener(Levels[LevelN]);
            loadLevelInfo(LevelCount);
        }
    }

    void loadLevelInfo(int LevelID)
    {
    }

    #region 工具方法
    void Update()
    {
        MaxPosX = 1400;
        // Keeps the map container within x = -1400 to 1400 whatever the ScrollRect does.
        if (m_transform.localPosition.x < -MaxPosX) m_transform.localPosition = new Vector2(-MaxPosX, m_transform.localPosition.y);
        else if (m_transform.localPosition.x > MaxPosX) m_transform.localPosition = new Vector2(MaxPosX, m_transform.localPosition.y);
    }

    void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    void OnButtonClick(GameObject go)
    {
        // Clicks are ignored during an in-map unlock, but still work when the last level lies
        // beyond this map.
        if (isGoingNextLevel && M_GameData.getLastLevel() <= preLevelInMap + Levels.Length) return;
        if (isMapLock2) return;
        MapSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        if (go == TestLevel)
        {
            GameObject CVpopup = Instantiate(m_PopupCanvas, Vector2.zero, Quaternion.identity) as GameObject;
            CVpopup.GetComponent<PopupManager>().InitLevel(0);
        }
        else if (go == ScreenShot)
        {
            M_Functions.IsScreenshotMod = true;
            Debug.Log("截图存储位置：" + Application.persistentDataPath + "/ImageCache");
            //章节图截图
            M_GameData.setMapLevel(1);
            // Screenshot mode loads scene index 2 with map level 1 set.
            Application.LoadLevel(2);
        }
        for (int i = 0; i < Levels.Length; i++)
        {
            if (go == Levels[i])
            {
                // Opening a level from the map turns off the grow and challenge mode flags before
                // its popup is created.
                M_GameData.isModGrow = false;
                M_GameData.isChallengeMod = false;
                GameObject CanvasPopup = Instantiate(m_PopupCanvas, Vector2.zero, Quaternion.identity) as GameObject;
                // A click on Levels[i] opens the popup for global level preLevelInMap + i + 1.
                CanvasPopup.GetComponent<PopupManager>().InitLevel(preLevelInMap + i + 1);
            }
        }
        if (!isPopupOpened)
        {
            // A click on a pack object opens the popup for the ad id stored at the same index.
            for (int i = 0, m_max = m_PackGameObjects.Count; i < m_max; i++)
            {
                if (go == (GameObject)m_PackGameObjects[i])
                {
                    isPopupOpened = true;
                    OpenPackPopup((M_VungleAds)m_PackAdsID[i]);
                }
            }
        }
    }
    #endregion

    public void ChangeMap()
    {
        StartCoroutine(changeMap());
    }

    IEnumerator changeMap()
    {
        // Levels close in order, and the loop stops at the first one not active in the hierarchy.
        for (int i = 0; i < Levels.Length && Levels[i].activeInHierarchy; i++)
        {
            Levels[i].transform.FindChild("Level").GetComponent<LevelInMap>().closeLevel();
        }
        yield return new WaitForSeconds(0.6f);
        // After the levels close, "JN_TC" plays on track 2 and the map freezes 0.65 s later,
        // before the next map loads.
        m_MapAnimaiton.state.SetAnimation(2, "JN_TC", false);
        yield return new WaitForSeconds(0.65f);
        m_MapAnimaiton.timeScale = 0;
    }

    private SpriteRenderer m_HeadImg;
    private void InitHeadImg()
    {
        m_HeadImg = Step.transform.FindChild("bone").FindChild("HeadImg").GetComponent<SpriteRenderer>();
        Sprite m_img = Glb<Aux_UnityAndroid>.Inst.GetPlayerFacebookPic();
        // Keeps the default head sprite when no player picture is returned; a returned sprite is
        // drawn at 100 times scale.
        if (m_img != null)
        {
            Debug.Log("<<<<<<<<< 有facebook图片资源：" + m_img);
            m_HeadImg.sprite = m_img;
            m_HeadImg.transform.localScale = Vector2.one * 100;
        }
    }

    private void changeHeadImg(Sprite NewImg)
    {
        if (MapSource.Instance != null)
        {
            // Also stores the new sprite as the first shared head image, multiplies the head scale
            // by 10000 and removes the loading image if one exists.
            MapSource.Instance.HeadImgs[0] = NewImg;
        }
        m_HeadImg.sprite = NewImg;
        m_HeadImg.transform.localScale *= 10000;
        if (m_loadingImg != null)
        {
            Destroy(m_loadingImg);
        }
    }

    private void InitPack()
    {
        // Each map index starts its own set of pack checks; any other index starts none.
        switch (mapIndex)
        {
            case 0:
                StartCoroutine(_TryInitAPack(M_VungleAds.Ads_Pack_Level_6));
                break;
            case 1:
                StartCoroutine(_TryInitAPack(M_VungleAds.Ads_Pack_Level_13));
                StartCoroutine(_TryInitAPack(M_VungleAds.Ads_Pack_Level_21));
                StartCoroutine(_TryInitAPack(M_VungleAds.Ads_Pack_Level_29));
                break;
            case 2:
                StartCoroutine(_TryInitAPack(M_VungleAds.Ads_Pack_Level_35));
                StartCoroutine(_TryInitAPack(M_VungleAds.Ads_Pack_Level_49));
                break;
            case 3:
                StartCoroutine(_TryInitAPack(M_VungleAds.Ads_Pack_Level_69));
                break;
            case 4:
                StartCoroutine(_TryInitAPack(M_VungleAds.Ads_Pack_Level_89));
                break;
            case 5:
                StartCoroutine(_TryInitAPack(M_VungleAds.Ads_Pack_Level_109));
                break;
            default:
                break;
        }
    }
    IEnumerator _TryInitAPack(M_VungleAds m_packId)
    {
        int lastLevel = M_GameData.getLastLevel();
        // The pack id's numeric value is compared with the last reached level, so a pack appears
        // only once the player is past that value and GetPackInMap is true.
        if ((int)m_packId < lastLevel)
        {
            if (M_GameData.GetPackInMap(m_packId) == true)
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(1f, 1.3f) + 1f);
                // The position defaults to the first pack's spot and is replaced for each other
                // known id.
                Vector2 m_pos = M_Functions.Pack_Level_6;
                switch (m_packId)
                {
                    case M_VungleAds.Ads_Pack_Level_6:
                        break;
                    case M_VungleAds.Ads_Pack_Level_13:
                        m_pos = M_Functions.Pack_Level_13;
                        break;
                    case M_VungleAds.Ads_Pack_Level_21:
                        m_pos = M_Functions.Pack_Level_21;
                        break;
                    case M_VungleAds.Ads_Pack_Level_29:
                        m_pos = M_Functions.Pack_Level_29;
                        break;
                    case M_VungleAds.Ads_Pack_Level_35:
                        m_pos = M_Functions.Pack_Level_35;
                        break;
                    case M_VungleAds.Ads_Pack_Level_49:
                        m_pos = M_Functions.Pack_Level_49;
                        break;
                    case M_VungleAds.Ads_Pack_Level_69:
                        m_pos = M_Functions.Pack_Level_69;
                        break;
                    case M_VungleAds.Ads_Pack_Level_89:
                        m_pos = M_Functions.Pack_Level_89;
                        break;
                    case M_VungleAds.Ads_Pack_Level_109:
                        m_pos = M_Functions.Pack_Level_109;
                        break;
                    default:
                        break;
                }
                GameObject m_pack = Instantiate(Pack, Vector2.zero, Quaternion.identity) as GameObject;
                m_pack.transform.parent = m_LevelsTransform;
                m_pack.transform.localPosition = m_pos;
                // The object and its id are added at the same index of the parallel lists that
                // OnButtonClick and TryStepToNextLevel look up.
                m_PackGameObjects.Add(m_pack);
                addListener(m_pack);
                m_PackAdsID.Add(m_packId);
            }
        }
    }
    #endregion
}
