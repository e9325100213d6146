/*
 * Builds the same darkened window overlay with hero, bubble, arrow and finger hint as the level
 * guide, but it needs no outside managers: UnitScale is fixed at 160, the touch hit box is
 * computed here, and ending plays the hero's exit and a fade through EndGuide. InitGuideCanvas
 * must run first, since it fills the hit box, the cached transforms and m_guideInfo used by
 * Update, state_End and OnButtonClick. EndMod 1 always switches to touch polling, and Spine End
 * events drive the animation chain that finally destroys the object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using Spine;

public class GuideInMapManager : MonoBehaviour {
	
	private Transform m_transform;
	private Transform m_activePart;
	private Transform m_negertivePart;
	
	private Transform m_guideText;
	private Transform m_guideArrow;
	private Transform m_Hero;
	public GameObject m_Finger;
	
	private SkeletonAnimation m_fingerAnimation;
	private SkeletonAnimation m_heroAnimation;
	
	private Text m_TextGuide;
	
	/// <summary>
	/// Each table is indexed by M_GuideInfo.HeroPos, so only 0 to 3 are valid, and the same index
	/// across tables forms one layout.
	/// </summary>
	private Vector2[] GuideTextPos = new Vector2[4]{new Vector2(450f, 600f),new Vector2(-600f, 500f), new Vector2(450f, -400f),new Vector2(-500f, -450f)};
	private Vector2[] GuideArrowPos = new Vector2[4]{new Vector2(-200f, -178f),new Vector2(200f, -178f), new Vector2(-200f, 220f),new Vector2(200f, 220f)};
	private Vector2[] HeroPoses = new Vector2[4]{new Vector2(-540f, -800f),new Vector2(600f, -600f), new Vector2(-500f, 600f),new Vector2(550f, 650f)};
	private Quaternion[] GuideArrowRotation = new Quaternion[4]{
		Quaternion.Euler(0f,  0f, 18f),
		Quaternion.Euler(0f,180f, 18f),
		Quaternion.Euler(0f,180f, -160f),
		Quaternion.Euler(0f,  0f, -160f)};
	private Quaternion[] HeroRotation = new Quaternion[4]{
		Quaternion.identity,
		Quaternion.Euler(0f,180f,0f),
		Quaternion.Euler(0f, 0f,346f),
		Quaternion.Euler(0f,180f,324f)};

	private bool isUIEndMod;
	private bool isMoveOut;
	private bool isMoveIn;
	
	private int animIndex=1;
	
	/// <summary>
	/// Every grid-to-canvas conversion here and the hit box use this fixed scale of 160 per cell.
	/// </summary>
	private float UnitScale = 160f;//单位化
	
	/// <summary>
	/// Both bounds stay zero until InitGuideCanvas runs, so before then CheckGuidePos accepts only
	/// the origin.
	/// </summary>
	private Vector2 ActivePosMin_Guide = Vector2.zero;
    private Vector2 ActivePosMax_Guide = Vector2.zero;
	
	private RectTransform RT_Right;
	private RectTransform RT_Left;
	private RectTransform RT_Up;
	private RectTransform RT_Down;
	private RectTransform RT_Active;
	private RectTransform RT_Button;
	
	private Color RT_Right_C;
	private Color RT_Left_C;
	private Color RT_Up_C;
	private Color RT_Down_C;
	private Color RT_Active_C;
	
	private void Update()
	{
		// isUIEndMod is set only by EndMod 1, and polling stops once isThisGuideOver is set.
		if (isUIEndMod && !isThisGuideOver)
		{
			MobileInput ();
		}
	}
	/// <summary>
	/// For example WindowPos (4,4) and WindowScale (2,2) give a hit box from -240 to 240 on both
	/// axes, 80 beyond the window edges at plus or minus 160.
	/// </summary>
	public void InitGuideCanvas(M_GuideInfo m_guideInfo)
	{
		// Hit box for touches, in world units scaled by UnitScale. The -4.5 and -3.5 offsets give
		// it a half-unit margin beyond the window edges around the centred cell 4.
		ActivePosMin_Guide = (m_guideInfo.WindowPos - m_guideInfo.WindowScale / 2 - Vector2.one * 4.5f) * UnitScale;
        ActivePosMax_Guide = (m_guideInfo.WindowPos + m_guideInfo.WindowScale / 2 - Vector2.one * 3.5f) * UnitScale;
		this.m_guideInfo = m_guideInfo;
		int HeroPos = m_guideInfo.HeroPos;
		Vector2 ActivePos = m_guideInfo.WindowPos;
		Vector2 ActiveScale = m_guideInfo.WindowScale;
		string guideText = m_guideInfo.GuideText;
		this.m_transform = base.transform;
		m_activePart = m_transform.FindChild("Canvas_Active").FindChild("Scaler_NO");
		m_negertivePart = m_activePart.FindChild("Image_Active");
		
		// 多值赋值对象 初始化改变声明. 
		RT_Active = m_negertivePart.GetComponent<RectTransform>();
		RT_Button = m_activePart.FindChild("Image_Button").GetComponent<RectTransform>();
		RT_Right = m_negertivePart.FindChild("Image_Right").GetComponent<RectTransform>();
		RT_Left = m_negertivePart.FindChild("Image_Left").GetComponent<RectTransform>();
		RT_Up = m_negertivePart.FindChild("Image_Up").GetComponent<RectTransform>();
		RT_Down = m_negertivePart.FindChild("Image_Down").GetComponent<RectTransform>();
		RT_Active_C = RT_Active.GetComponent<Image>().color;
		RT_Down_C = RT_Down.GetComponent<Image>().color;
		RT_Left_C = RT_Left.GetComponent<Image>().color;
		RT_Right_C = RT_Right.GetComponent<Image>().color;
		RT_Up_C = RT_Up.GetComponent<Image>().color;
		
		// 按钮调整
		Vector2 localPos = (ActivePos - Vector2.one*4) * UnitScale;
		
		// Capping the ratio at 0.62 limits the y rescale; at 1080x1920 y is unchanged, and any
		// ratio of 0.62 or more multiplies y by 0.5625/0.62, about 0.91.
		float Screen_r = 1f*Screen.width/Screen.height; if (Screen_r > 0.62f) Screen_r = 0.62f;
		localPos = new Vector2(localPos.x,localPos.y/Screen_r*1080/1920);
		
		RT_Active.localPosition = localPos;
		
		Vector2 size = ActiveScale * UnitScale;
		
		RT_Active.sizeDelta = size;
		
		float s_height = 1500;
		float s_width = 1200;
		
		// The panels fill from the window edges out to s_width and s_height, for example
		// localPos.x 160 and size.x 320 give Right 880 wide and Left 1200 wide; Up and Down sit
		// under the window image, so -localPos.x moves them back to canvas x 0.
		RT_Right.sizeDelta = new Vector2(s_width-localPos.x-size.x/2, size.y);
		RT_Left .sizeDelta = new Vector2(s_width+localPos.x-size.x/2, size.y);
		RT_Up .sizeDelta = new Vector2(s_width*2, s_height-localPos.y - size.y/2);
		RT_Up.localPosition = new Vector2(-localPos.x, size.y/2);
		RT_Down.sizeDelta = new Vector2(s_width*2, s_height+localPos.y - size.y/2);
		RT_Down.localPosition = new Vector2(-localPos.x, -size.y/2);
		RT_Button.localPosition = localPos;
		// Half a unit smaller on each axis, so a 320x160 window gets a 240x80 button.
		RT_Button.sizeDelta = size - Vector2.one * UnitScale/2;
		
		// 引导人物 引导文字 与 引导箭头
		m_Hero = m_activePart.FindChild ("HeroUI");
		// Scales a copy of the array element, so calling InitGuideCanvas again on the same object
		// does not scale the x a second time.
		Vector2 heroPos = HeroPoses[HeroPos];
		heroPos.x *= 1f*Screen.width/Screen.height/0.5625f;
		m_Hero.localPosition = heroPos;
		m_Hero.FindChild ("Hero").localRotation = HeroRotation[HeroPos];
		m_heroAnimation = m_Hero.FindChild ("Hero").GetComponent<SkeletonAnimation>();
		// Unsubscribing first keeps a single handler when ExchangeGuide runs setup again, so
		// state_End does not advance animIndex twice per event.
		m_heroAnimation.state.End -= state_End;
		m_heroAnimation.state.End += state_End;

		m_guideText = m_Hero.FindChild("GuideText");
		m_guideText.localPosition = GuideTextPos[HeroPos];
		m_guideArrow = m_guideText.FindChild("GuideBg").FindChild("GuideArrow");
		m_guideArrow.localRotation = GuideArrowRotation[HeroPos];
		m_guideArrow.localPosition = GuideArrowPos[HeroPos];
		
		m_TextGuide = m_guideText.FindChild("Text").GetComponent<Text>();
		m_TextGuide.text = guideText;

		// 提示手型
		if (m_guideInfo.FingerMod==0){
			m_Finger.SetActive(false);
		}else{
			m_fingerAnimation = m_Finger.transform.FindChild ("Finger").GetComponent<SkeletonAnimation>();
			m_fingerAnimation.state.End -= state_End;
			m_fingerAnimation.state.End += state_End;
			m_Finger.transform.localPosition = (m_guideInfo.FingerStartPos - Vector2.one*4)*UnitScale;
		}

		//动画弹出
		MyDotweenAdd.FadeFrom (gameObject,0,0.5f);
		
		//结束方式赋值
		switch(m_guideInfo.EndMod){
		case 0:
			addListener(m_negertivePart.gameObject);
			addListener(RT_Button.gameObject);
			break;
		case 1:
			addListener(RT_Button.gameObject);
			// With raycasting off the button's listener no longer fires, leaving MobileInput and
			// CheckGuidePos to end the guide.
			RT_Button.GetComponent<Image>().raycastTarget = false;
			isUIEndMod = true;
			break;
		case 2:
			break;
		default:
			addListener(m_negertivePart.gameObject);
			break;
		}
		
	}
	
	/// <summary>
	/// Hero and finger share this handler, so it dispatches on the ended entry's name: ren_RC moves
	/// on to looping ren_XH, ren_TC destroys everything, and SZ_HD_RC and SZ_HD_TC alternate so the
	/// finger hint repeats until destruction.
	/// </summary>
	private void state_End (Spine.AnimationState state, int trackIndex){
		string current = state.GetCurrent(trackIndex).ToString();
		if(current=="ren_RC")
		{
			m_heroAnimation.state.SetAnimation(animIndex ++, "ren_XH", true);
		}else if(current=="ren_TC"){
			Destroy(m_Hero.gameObject);
			Destroy(this.gameObject);
		}else if(current=="SZ_HD_RC"){
			if(m_guideInfo.FingerMod==2){
				StartCoroutine(FingerMove());
			}else{
				m_fingerAnimation.state.SetAnimation(animIndex ++, "SZ_HD_TC", false);
			}
		}else if(current=="SZ_HD_TC"){
			// 信心移动
			m_Finger.transform.localPosition = (m_guideInfo.FingerStartPos - Vector2.one*4)*UnitScale;
			m_fingerAnimation.state.SetAnimation(animIndex ++, "SZ_HD_RC", false);
		}
	}
	
	/// <summary>
	/// The duration is 0.4 s per grid unit, for example (1,1) to (4,5) is 5 units and takes 2 s,
	/// and the wait matches the tween before SZ_HD_TC plays.
	/// </summary>
	IEnumerator FingerMove(){
		float time = (m_guideInfo.FingerStopPos - m_guideInfo.FingerStartPos).magnitude;
		time = time*0.4f;
		m_fingerAnimation.state.SetAnimation(animIndex ++, "SZ_HD_XH", true);
		m_Finger.transform.DOLocalMove((m_guideInfo.FingerStopPos - Vector2.one*4)*UnitScale, time);
		yield return new WaitForSeconds(time);
		m_fingerAnimation.state.SetAnimation(animIndex ++, "SZ_HD_TC", false);
	}
	
	/// <summary>
	/// Called only after isThisGuideOver is set; the non-looping ren_TC ends in state_End, which
	/// destroys the object during the 0.8 s fade.
	/// </summary>
	private void EndGuide()
	{
		m_heroAnimation.state.SetAnimation(animIndex ++, "ren_TC", false);
		MyDotweenAdd.FadeTo(gameObject,0,0.8f);
	}
	/// <summary>
	/// Re-runs setup on the same object, recomputing the hit box and replacing the listeners and
	/// handlers.
	/// </summary>
	public void ExchangeGuide(M_GuideInfo m_guideInfo)
	{
		InitGuideCanvas(m_guideInfo);
	}
	IEnumerator _ExchangeGuide(M_GuideInfo m_guideInfo)
	{
		yield return 0;
	}
	
	private void addListener(GameObject m_obj)
	{
		// Assignment replaces any earlier handler on the object.
		EventTriggerListener.Get(m_obj).onClick = this.OnButtonClick;
	}
	
	/// <summary>
	/// The isThisGuideOver guard keeps EndGuide from running a second time.
	/// </summary>
	private void OnButtonClick(GameObject go)
	{
		if (isThisGuideOver)
		{
			return;
		}
		// EndMod 1 accepts only a tap on the button. EndMod 0 and the other modes with a listener
		// accept any tap.
		if (m_guideInfo.EndMod != 1)
		{
			isThisGuideOver = true;
			EndGuide();
		}
		else if (m_guideInfo.EndMod == 1 && go == RT_Button.gameObject)
		{
			isThisGuideOver = true;
			EndGuide();
		}
	}
	
	#region 手机输入
	/// <summary>
	/// Both the press and the release must fall inside the hit box, so a drag that starts outside
	/// fails; the main camera converts screen points to world points.
	/// </summary>
	private void MobileInput(){
		if (Input.GetMouseButtonDown (0)) {   					
			m_PosStart = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			isClickReady = CheckGuidePos(m_PosStart);
		} else if (Input.GetMouseButtonUp(0)){
			m_PosEnd = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			if (isClickReady && CheckGuidePos(m_PosEnd))
			{
				isThisGuideOver = true;
				EndGuide();
			}
		}
	}
	/// <summary>
	/// The bounds are inclusive, so with a box of plus or minus 240, x = 240 passes and x = 241
	/// fails.
	/// </summary>
	private bool CheckGuidePos(Vector2 m_pos)
    {
        if (m_pos.x < ActivePosMin_Guide.x || m_pos.x > ActivePosMax_Guide.x || m_pos.y < ActivePosMin_Guide.y || m_pos.y > ActivePosMax_Guide.y)
        {
            return false;
        }
        return true;
    }
	#endregion
	/// <summary>
	/// Filled by InitGuideCanvas and read by the later callbacks, so it is null before setup.
	/// </summary>
	private M_GuideInfo m_guideInfo;
	
	private bool isThisGuideOver = false;
	private Vector2 m_PosStart;
	private Vector2 m_PosEnd;
	private bool isClickReady;
}
