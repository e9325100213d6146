/*
 * Drives the in-game menu: a main button folds a panel of Music, Audio and Quit buttons in and out
 * by rotating it. The music and audio buttons flip stored settings and show the state by swapping
 * two stacked images, and Quit acts differently per scene. In LevelSence it also fills the tool
 * slots from the number of unlocked tools. Click sounds and music go through MapSounds in MapSence
 * and LevelSounds elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class MeunManager : MonoBehaviour {

	Transform m_buttons;
	Transform m_transform;

	GameObject Tool1,Tool2,Tool3,Tool4,Tool5;

	GameObject MusicButton, AudioButton, QuitButton, mainMenu;
	Image MusicOn, MusicOff, AudioOn, AudioOff, Quit;
	public GameObject ExitLevelCanvas;

	/// <summary>
	/// Left visible only in test mode; Start hides it otherwise.
	/// </summary>
	[SerializeField]
	private GameObject Button_Win;

	void Start () {
		m_transform = transform;
		m_buttons = m_transform.FindChild("Buttons");
		mainMenu = m_transform.FindChild("Menu").gameObject;
		MusicButton = m_buttons.FindChild("Music").gameObject;
		AudioButton = m_buttons.FindChild("Audio").gameObject;
		QuitButton = m_buttons.FindChild("Quit").gameObject;
		addListener(mainMenu);
		addListener(MusicButton);
		addListener(AudioButton);
		addListener(QuitButton);
		MusicOn = MusicButton.GetComponent<Image>();
		MusicOff = MusicButton.transform.FindChild("Image").GetComponent<Image>();
		AudioOn = AudioButton.GetComponent<Image>();
        AudioOff = AudioButton.transform.FindChild("Image").GetComponent<Image>();
		// The panel starts folded at 180 degrees, and this first state check only sets the icons.
		CheckButtonsHide();
		CheckButtonState();
        //判断level场景，一级菜单里显示道具图标
        if (Application.loadedLevelName == "LevelSence")
        {
            CheckTools();
        }
        // Test mode shows the FPS object and keeps Button_Win; otherwise Button_Win is hidden if
        // assigned.
        if (M_Functions.IsTestMod)
        {
            m_transform.FindChild("FPS").gameObject.SetActive(true);
        }
        else if (Button_Win != null)
        {
            Button_Win.SetActive(false);
        }
	}

    private void CheckTools()
    {
        Tool1 = m_transform.FindChild("Tools").FindChild("Tool1").gameObject;
        Tool2 = m_transform.FindChild("Tools").FindChild("Tool2").gameObject;
        Tool3 = m_transform.FindChild("Tools").FindChild("Tool3").gameObject;
        Tool4 = m_transform.FindChild("Tools").FindChild("Tool4").gameObject;
        Tool5 = m_transform.FindChild("Tools").FindChild("Tool5").gameObject;
        // Unlocked tools fill the rightmost slots in a fixed order: with 3 unlocked, Tool3, Tool4
        // and Tool5 get Hammer, ExchangeItems and FlyBroom, and Tool1 and Tool2 are hidden. A
        // count outside 0 to 5 matches no case and leaves every slot as built.
        switch (M_GameData.getToolUnlockNum())
        {
            case 5:
                Tool1.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.Hammer);
                Tool2.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.ExchangeItems);
                Tool3.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.FlyBroom);
                Tool4.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.ResetAllItems);
                Tool5.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.MagicCap);
                break;
            case 4:
                Tool2.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.Hammer);
                Tool3.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.ExchangeItems);
                Tool4.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.FlyBroom);
                Tool5.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.ResetAllItems);
                Tool1.SetActive(false);
                break;
            case 3:
                Tool3.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.Hammer);
                Tool4.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.ExchangeItems);
                Tool5.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.FlyBroom);
                Tool1.SetActive(false);
                Tool2.SetActive(false);

                break;
            case 2:
                Tool4.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.Hammer);
                Tool5.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.ExchangeItems);
                Tool1.SetActive(false);
                Tool2.SetActive(false);
                Tool3.SetActive(false);
                break;
            case 1:
                Tool5.GetComponent<ToolManager>().InitButtonTool(M_Tool_Type.Hammer);
                Tool1.SetActive(false);
                Tool2.SetActive(false);
                Tool3.SetActive(false);
                Tool4.SetActive(false);
                break;
            case 0:
                Tool1.SetActive(false);
                Tool2.SetActive(false);
                Tool3.SetActive(false);
                Tool4.SetActive(false);
                Tool5.SetActive(false);
                break;
        }
    }
	/// <summary>
	/// isStart makes the first CheckButtonState call from Start skip starting or stopping music, so
	/// only later toggles change playback; isHide true means the button panel is folded.
	/// </summary>
	private bool isStart = true;
	private bool isHide = true;
	private void CheckButtonsHide()
	{
		// Each call starts a one-second rotation tween toward the current target angle.
		if (isHide) {
			m_buttons.DORotate(new Vector3(0,0,180),1);
		}
		else
		{
			m_buttons.DORotate(Vector3.zero,1);
		}
	}
	private void CheckButtonState()
	{
		if (M_GameData.getIsMusicOpen())
		{
			// Both images stay in place; the state is shown by setting one white and the other
			// clear.
			MusicOff.color = Color.clear;
			MusicOn.color = Color.white;
            if (isStart)
            {
                isStart = false;
            }
            else
            {
                if (Application.loadedLevelName == "MapSence")
                    MapSounds.Instance.PlayMusic(M_MusicIndex_Map.BackGround);
                else
                    LevelSounds.Instance.PlayMusic(M_MusicIndex_Level.BackGround);
            }
		}
		else
		{
			MusicOff.color = Color.white;
			MusicOn.color = Color.clear;
            if (isStart)
            {
                isStart = false;
            }
            else
            {
                if (Application.loadedLevelName == "MapSence")
                    MapSounds.Instance.stopAllMusic();
                else
                    LevelSounds.Instance.stopAllMusic();
            }
			
		}
		// The audio toggle only changes its icons here; nothing is played or stopped.
		if (M_GameData.getIsAudioOpen())
		{
			AudioOff.color = Color.clear;
			AudioOn.color = Color.white;
		}
		else
		{
			AudioOff.color = Color.white;
			AudioOn.color = Color.clear;
		}
	}
	private void addListener(GameObject m_obj)
	{
		EventTriggerListener.Get(m_obj).onClick = OnButtonClick;
	}
	private void OnButtonClick(GameObject go)
	{
		if (Application.loadedLevelName == "MapSence")
            MapSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
        else
		    LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.UI_PushButton);
		// Clicking the main button flips isHide and rotates the panel to match.
		if (go == mainMenu)
		{
			isHide = !isHide;
			CheckButtonsHide();
		}
		else if (go == AudioButton)
		{
			// The inverted setting is stored first, so CheckButtonState reads the new value.
			M_GameData.setIsAudioOpen(!M_GameData.getIsAudioOpen());
			CheckButtonState();
		}
		else if (go == MusicButton)
		{
			M_GameData.setIsMusicOpen(!M_GameData.getIsMusicOpen());
			CheckButtonState();
		}
		else if (go == QuitButton)
		{
            
            // On the map screen Quit loads scene index 0 directly; inside a level it instantiates
            // ExitLevelCanvas instead.
            if (Application.loadedLevelName == "MapSence")
            {
                Glb<Aux_UnityAndroid>.Inst.showAdInter("main", null); 
                Application.LoadLevel(0);
            }
            else
            {
                Instantiate(ExitLevelCanvas, Vector2.zero, Quaternion.identity);
            }
		}
	}

	/// <summary>
	/// Ends the current level as a win through LevelManager.
	/// </summary>
	public void TestWin()
	{
		LevelManager.Instance.EndLevel("Win",true);
	}


	public void PlayAudio()
	{
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Voice_LevelKey);
	}
}
