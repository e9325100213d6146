/*
 * Drives the title screen. Start raises the unlocked map count from the last level, sets frame
 * rate and logging, and schedules notifications. It then shows either Play and Log Out or Facebook
 * and Guest depending on login state, and 0.6 seconds later decides whether to show the self ad.
 * Button clicks open the loading screen or log in or out of Facebook, while HideFBButton swaps the
 * two button pairs. CheckVersionCallBack compares a version string with Application.version and
 * may show the update popup, and Escape exits the app.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class TilteManager : MonoBehaviour {


    GameObject m_PlayButton;
    GameObject m_GuestButton;
    GameObject m_FBLogOutButton;
    GameObject m_FBButton;
    Transform m_transform;

    AsyncOperation async;

    public GameObject UpdatePopup;

    public GameObject LoadingCanvas;

    bool isFBLogined;

    [SerializeField]
    GameObject m_toast;

    bool isEnd;

    void Start()
    {
        M_GameData.CheckUnlockTools();

        m_transform = transform.FindChild("Scaler");
        m_PlayButton = m_transform.FindChild("PlayButton").gameObject;
        m_FBButton = m_transform.FindChild("FBButton").gameObject;
        m_GuestButton = m_transform.FindChild("GuestButton").gameObject;
        m_FBLogOutButton = m_transform.FindChild("FBLogOutButton").gameObject;

        addListener(m_PlayButton);
        addListener(m_FBButton);
        addListener(m_GuestButton);
        addListener(m_FBLogOutButton);

        // The map lock is (lastLevel + 8) / 20 + 1 with integer division and is only ever raised:
        // level 11 gives 1, level 12 gives 2, and level 32 gives 3.
        if ((M_GameData.getLastLevel() + 8) / 20 + 1 > M_GameData.GetLockMap())
        {
            M_GameData.SetLockMap((M_GameData.getLastLevel() + 8) / 20 + 1);
        }

        // In the Windows editor the frame rate and logging are left alone; elsewhere, logging is
        // switched off unless test mode is on.
        if (Application.platform != RuntimePlatform.WindowsEditor)
        {
            Application.targetFrameRate = M_Functions.targetFrameRate;

            if (!M_Functions.IsTestMod)
                Debug.logger.logEnabled = false;
        }

        NotificationManager.GetInstance().notification_come_back();

        NotificationManager.GetInstance().notification_free_spin(M_Functions.GetNextNoonTime());

        MapSounds.Instance.PlayAudio(M_Functions.M_AudioName.intro);

        PoolMaster.GetInstance();

        Glb<Aux_UnityAndroid>.Inst.GetPlayerFacebookPic();
        // Exactly one button pair stays visible: logged-in players see Play and Log Out, and
        // others see Facebook and Guest.
        if (Glb<Aux_UnityAndroid>.Inst.isFBLoggedIn())
        {
            m_FBButton.SetActive(false);
            m_GuestButton.SetActive(false);
        }
        else
        {
            m_PlayButton.SetActive(false);
            m_FBLogOutButton.SetActive(false);
        }

        // Either the self ad is shown and isAdsSelfShow is set for Update to read, or the home
        // interstitial is cancelled.
        Common_Expand.delayCall(this, () =>
        {
            if (M_GameData.GetIsPlayAds())
            {
                Glb<Aux_UnityAndroid>.Inst.showAdSelf();

                M_Functions.isAdsSelfShow = true;

                Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_ShowAdsSelf);
            }
            else
            {
                Glb<Aux_UnityAndroid>.Inst.cancelAdInterHome();
            }

        }, 0.6f);
    }

    /// <summary>
    /// Every "v" is removed and whitespace trimmed before comparing. Different strings with the
    /// same number of parts are compared numerically from left to right: app 1.4.0 against 1.3.5
    /// returns at the second part with no popup, while 1.2.0 against 1.3.0 breaks out and shows it.
    /// Different part counts, or parts equal as numbers such as 1.02 and 1.2, also show the popup,
    /// and a non-numeric part makes int.Parse throw.
    /// </summary>
    void CheckVersionCallBack(string m_version)
    {
        m_version = m_version.Replace("v", string.Empty).Trim();

        if (Application.version.ToString() != m_version)
        {
            string[] app_version = Application.version.ToString().Split(new string[] { "." }, System.StringSplitOptions.RemoveEmptyEntries);
            string[] version = m_version.Split(new string[] { "." }, System.StringSplitOptions.RemoveEmptyEntries);

            int count1 = app_version.Length;
            int count2 = version.Length;

            if (count2 == count1)
            {

                for (int i = 0; i < count1; i++)
                {
                    if (int.Parse(app_version[i]) > int.Parse(version[i]))
                        return;

                    if (int.Parse(app_version[i]) < int.Parse(version[i]))
                        break;
                }
            }

            // The popup is created with its Scaler child switched off.
            GameObject obj = (GameObject)Instantiate(UpdatePopup, Vector2.zero, Quaternion.identity);

            obj.transform.FindChild("Scaler").gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Glb<Aux_UnityAndroid>.Inst.appExit();

            // The quit-after-self-ad event is counted at most once per showing, because the flag
            // is cleared here.
            if (M_Functions.isAdsSelfShow)
            {
                M_Functions.isAdsSelfShow = false;

                Glb<Aux_UnityAndroid>.Inst.umengEvent_Count(M_Functions.Event_Count_QuitGameAfterAdsSelf);
            }
        }
    }

    void addListener(GameObject m_obj)
    {
        EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
    }

    void OnButtonClick(GameObject go)
    {
        if (isEnd)
            return;

        MapSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);

        // Play and Guest both open the loading screen and set isEnd so later clicks are ignored;
        // the Facebook button only starts a login and stays usable.
        if (go == m_PlayButton)
        {
            loadLevel();

            isEnd = true;
        }

        if(go == m_FBButton)
        {
            // Login and logout share one time-lock key with a 0.6 second window.
            if (Common_Expand.isTimeLock("FBButtonClick", 0.6f))
                return;

            Glb<Aux_UnityAndroid>.Inst.FBLogin(this);
        }

        if(go == m_GuestButton)
        {
            loadLevel();

            isEnd = true;
        }

        // Logout resets the buttons at once and clears the cached head picture and stored Facebook
        // ID; the toast follows 0.2 seconds later.
        if(go == m_FBLogOutButton)
        {
            if (Common_Expand.isTimeLock("FBButtonClick", 0.6f))
                return;

            Glb<Aux_UnityAndroid>.Inst.FBLogOut(this);
            HideFBButton(false);

            Glb<Aux_UnityAndroid>.Inst.m_HeadSprite = null;

            M_GameData.SetFBID(string.Empty);

            Common_Expand.delayCall(this, () =>
            {
                ShowToast("Logout successed!");
            }, 0.2f);
        }
    }

    void loadLevel()
    {
        GameObject obj = (GameObject)Instantiate(LoadingCanvas, Vector2.zero, Quaternion.identity);
        
        obj.GetComponent<LoadingManager>().startLoading(M_LoadingSence.LoadingTitle, M_Functions.RandomLoading, false);
        // The loading screen gets a reference back to this manager; LoadLevelSence is the public
        // entry that starts loading MapSence asynchronously.
        obj.GetComponent<LoadingManager>().m_titleManager = this;
    }

    public void LoadLevelSence()
    {
        StartCoroutine(loadSence());
    }

    IEnumerator loadSence()
    {
        async = Application.LoadLevelAsync("MapSence");
        yield return async;
    }

    /// <summary>
    /// Passing true (the default) shows Play and Log Out with a 0.6 second fade-in and a login
    /// toast; false shows Facebook and Guest with no toast.
    /// </summary>
    public void HideFBButton(bool isHide = true)
    {
        if(isHide)
        {
            m_FBButton.SetActive(false);
            m_GuestButton.SetActive(false);

            m_PlayButton.SetActive(true);
            MyDotweenAdd.FadeFrom(m_PlayButton, 0f, 0.6f, Ease.Linear);

            m_FBLogOutButton.SetActive(true);
            MyDotweenAdd.FadeFrom(m_FBLogOutButton, 0f, 0.6f, Ease.Linear);

            ShowToast("Login successed!");
        }
        else
        {
            m_FBButton.SetActive(true);
            m_GuestButton.SetActive(true);
            MyDotweenAdd.FadeFrom(m_FBButton, 0f, 0.6f, Ease.Linear);
            MyDotweenAdd.FadeFrom(m_GuestButton, 0f, 0.6f, Ease.Linear);

            m_PlayButton.SetActive(false);
            m_FBLogOutButton.SetActive(false);
        }
    }

    void ShowToast(string text)
    {
        GameObject obj = (GameObject)Instantiate(m_toast, Vector2.zero, Quaternion.identity);

        obj.GetComponent<GameToast>().SetText(text);
    }

}
