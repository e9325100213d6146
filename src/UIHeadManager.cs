/*
 * Drives the level's top HUD: the animated score readout, the fill bar with its rotating bubble,
 * star unlocks, up to three collection targets, the move counter, boss and hard-mode styling, and
 * the college skill bars. Start caches child UI elements and registers this object on
 * LevelManager.Instance, so the public setters are meant to be called after it has run. showScore
 * sets a target that Update then counts toward over about 0.4 seconds, and it lights stars as
 * thresholds are passed. addOwnCount updates target progress and asks LevelManager to end the
 * level once every target is met. The skill methods keep two separate collection counts and swap
 * them when the active skill changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class UIHeadManager : MonoBehaviour {						
	private Transform m_transform;
	private LevelManager m_levelManager;
	/// <summary>
	/// Denominator for both fill progress and star thresholds; replaced through setMaxScore.
	/// </summary>
	private int m_maxScore=3000;
	private Text m_ScoreText;
	/// <summary>
	/// Score currently shown, which Update moves toward newScores.
	/// </summary>
	private int m_Scores;
	private int newScores;
	private bool isChangeScore;
	private float changeScoreTime=0.4f;
	/// <summary>
	/// Gap between the target and shown score when showScore was called; Update spreads this amount
	/// over changeScoreTime.
	/// </summary>
	private int changeCount;

	public Sprite[] m_Stars;
	public Sprite[] m_SkillIcons;
	/// <summary>
	/// Holds 1 minus each star's position passed to setStars, so a star lights once score/max
	/// reaches the original position.
	/// </summary>
	[HideInInspector]public float[] m_StartPos=new float[3];
	public GameObject[] m_StarGos;
	/// <summary>
	/// Number of stars lit so far, which is also the index of the next star to test.
	/// </summary>
	[HideInInspector]public int lightStar;
	
	/// <summary>
	/// 要收集的数量
	/// </summary>
	private int needCount1;
	private int needCount2;
	private int needCount3;
	/// <summary>
	/// 已经收集的数量
	/// </summary>
	private int ownCount3;
	private int ownCount1;
	private int ownCount2;
	
	private Image m_fullImage1;
	private Image m_fullImage2;
	private Image m_fullImage3;
	
	private Text m_needCountText1;
	private Text m_needCountText2;
	private Text m_needCountText3;
	
	[HideInInspector]public Collections[] m_Collections=new Collections[3];

	//开心度
	private Image m_BarGray;
	private float m_GrayFillAmount;
	private float m_NewFillAmount;
	private float m_fillChange;
	
	private GameObject Img_Boss;
	
	/// <summary>
	/// 步数
	/// </summary>
	private Text m_StepText;
	private GameObject StepLight;
	public GameObject m_Hero;
	//Loading界面
	public GameObject LoadingImage;
	private GameObject m_LoadingImage;

	[HideInInspector]public Vector2 m_StepPos;

	/// <summary>
	/// Two effect slots per target: target n uses slots 2n-2 and 2n-1.
	/// </summary>
	private GameObject[] m_CollectEffects=new GameObject[6];
	/// <summary>
	/// Time of the last effect spawn for each target, used to space spawns at least 0.5 seconds
	/// apart.
	/// </summary>
	private float[] m_CollectTimes=new float[3];

	private Text m_Text_Score;
	private GameObject m_ChallengeScore;

	/// <summary>
	/// Target transforms in the order ResetCondition first saw them; SetCollectionsPos lays them
	/// out in this order.
	/// </summary>
	private ArrayList m_activeConditions=new ArrayList();

	private Text m_Text_SkillCollections_N;

	/// <summary>
	/// 挑战模式头像栏
	/// </summary>
	private GameObject m_CollegeSkillPart_N;
	/// <summary>
	/// 学院模式头像栏
	/// </summary>
	private GameObject m_CollegeSkillPart;
	[HideInInspector]public Transform m_BossBloodsTransform;
	private Text m_Text_SkillCollections;
	private Image m_Image_SkillMan;
	private Image m_Image_SkillMan_N;
	private Image m_Image_SkillType_N;
	private Image m_Image_SkillCollections_N;
	[HideInInspector]public Vector2 m_SkillCollectPos;

	private Image m_Image_SkillType;
	private Image m_Image_SkillCollections;

	private GameObject m_skillColletion;
	
	private int m_skillCount=0;
	private int m_skillCollectionNeeds=12;//大招所需技能收集数量

	private int m_skillCollectionHave=0;
	/// <summary>
	/// Saved collection counts for the two skills; the one not in use is parked here while
	/// m_skillCollectionHave holds the active one.
	/// </summary>
	private int m_skillCollectionHave1=0;
	private int m_skillCollectionHave2=0;
	private bool isSkill1=true;//当前使用的是大招1

	private Color m_Color_NeedCount_Hard=new Color(253/255.0f,251/255.0f,208/255.0f);
	private Color m_Color_Bg_tag_Hard=new Color(209/255.0f,15/255.0f,88/255.0f);
	private Color m_Color_Moves_Hard=new Color(136/255.0f,98/255.0f,8/255.0f);
	private Color m_Color_Moves_Boss=new Color(138/255.0f,31/255.0f,79/255.0f);
	private Color m_Color_Step_Hard=new Color(255/255.0f,230/255.0f,22/255.0f);
	private Color m_Color_Step_Boss=new Color(255/255.0f,107/255.0f,222/255.0f);
	private Color m_Color_Head_Hard=new Color(168/255.0f,102/255.0f,54/255.0f);
	private Color m_Color_Head_Boss=new Color(168/255.0f,34/255.0f,94/255.0f);

	/// <summary>
	/// Per target flag so the finished sound plays only once, even though later collections keep
	/// passing the full check.
	/// </summary>
	private bool[] isTargetFinish=new bool[3];

	private M_CollegeSkill m_ActiveSkill=null;
	private Sprite m_Sprite_Skill=null;
	private Sprite m_Sprite_Skill_N=null;
	[SerializeField]
	private Sprite[] Sprites_SkillHead;

	private string m_SkillHeadID;
	private string m_SkillHeadID_N;

	private Transform m_Bubble;
	private GameObject m_Bubble_Go;
	
	void Awake()
	{
		m_Collections=new Collections[3];
	}
	// Use this for initialization
	void Start () {
		// Every lookup below is relative to Scaler/Head, so initUIHead must come after this line
		// and after m_levelManager is set.
		m_transform=transform.FindChild("Scaler").FindChild("Head");
		m_levelManager=LevelManager.Instance;
		m_levelManager.m_UIHeadManager=this;
		initUIHead();
		
		m_fullImage1=m_transform.FindChild("Condition1").FindChild("Full").GetComponent<Image>();
		m_fullImage2=m_transform.FindChild("Condition2").FindChild("Full").GetComponent<Image>();
		m_fullImage3=m_transform.FindChild("Condition3").FindChild("Full").GetComponent<Image>();
		m_needCountText1=m_transform.FindChild("Condition1").FindChild("NeedCount").GetComponent<Text>();
		m_needCountText2=m_transform.FindChild("Condition2").FindChild("NeedCount").GetComponent<Text>();
		m_needCountText3=m_transform.FindChild("Condition3").FindChild("NeedCount").GetComponent<Text>();

		//开心度
		m_BarGray=m_transform.FindChild("ProgressBar").FindChild("Bar_Gray").GetComponent<Image>();
		// m_GrayFillAmount is still zero here unless showScore ran before Start.
		m_BarGray.fillAmount=m_GrayFillAmount;

		m_Bubble=m_transform.FindChild("ProgressBar").FindChild("Bubble");
		m_Bubble_Go=m_Bubble.gameObject;

		//BOSS模式头像栏
		Img_Boss=m_transform.FindChild("Image_Boss").gameObject;
		m_BossBloodsTransform=Img_Boss.transform.FindChild("Bloods");
		// The boss check runs at the end of the frame instead of now, so it reads the mode flags
		// later than Start does.
		StartCoroutine(tryShowBoss());


		//学院模式头像栏
		m_CollegeSkillPart=m_transform.FindChild("CollegeSkill").gameObject;
		m_Image_SkillMan=m_CollegeSkillPart.transform.FindChild("HeadImg").GetComponent<Image>();
		m_Text_SkillCollections=m_CollegeSkillPart.transform.FindChild("Collections").GetComponent<Text>();
		m_skillColletion=m_CollegeSkillPart.transform.FindChild("Image_Collection").gameObject;
		m_Image_SkillCollections=m_skillColletion.GetComponent<Image>();
		addListener(m_CollegeSkillPart);
		m_Image_SkillType=m_CollegeSkillPart.transform.FindChild("SkillType").FindChild("SkillType_Image").GetComponent<Image>();
		// Publishes the skill icon's world position to LevelManager.
		m_levelManager.m_CollegeCollectionPos=(Vector2)m_CollegeSkillPart.transform.FindChild("SkillType").transform.position;
		

		//挑战模式头像栏
		m_CollegeSkillPart_N=m_transform.FindChild("CollegeSkill_N").gameObject;
		m_Image_SkillMan_N=m_CollegeSkillPart_N.transform.FindChild("HeadImg").GetComponent<Image>();
		m_Image_SkillCollections_N=m_CollegeSkillPart_N.transform.FindChild("Image_Collection").GetComponent<Image>();
		m_Image_SkillType_N=m_CollegeSkillPart_N.transform.FindChild("SkillType").FindChild("SkillType_Image").GetComponent<Image>();

		m_ChallengeScore=m_transform.FindChild("ProgressBar").FindChild("ChallengeScore").gameObject;
		m_Text_Score=m_ChallengeScore.transform.FindChild("Text_Score").GetComponent<Text>();
		m_ChallengeScore.SetActive(false);
	}

	/// <summary>
	/// Boss styling takes precedence; hard-mode colors, including the three target tags and counts,
	/// apply only when boss mode is off.
	/// </summary>
	public void initColor()
	{
		if(m_levelManager.isModBoss)
		{
			m_transform.GetComponent<Image>().color=m_Color_Head_Boss;
			m_transform.FindChild("StepOrTime").GetComponent<Image>().color=m_Color_Step_Boss;
			m_transform.FindChild("StepOrTime").FindChild("Step_Text_Move").GetComponent<Text>().color=m_Color_Moves_Boss;
		}
		else if(m_levelManager.isMod_Hard)
		{
			m_transform.GetComponent<Image>().color=m_Color_Head_Hard;
			m_transform.FindChild("StepOrTime").GetComponent<Image>().color=m_Color_Step_Hard;
			m_transform.FindChild("StepOrTime").FindChild("Step_Text_Move").GetComponent<Text>().color=m_Color_Moves_Hard;

			m_transform.FindChild("Condition1").FindChild("Bg_tag").GetComponent<Image>().color=m_Color_Bg_tag_Hard;
			m_transform.FindChild("Condition2").FindChild("Bg_tag").GetComponent<Image>().color=m_Color_Bg_tag_Hard;
			m_transform.FindChild("Condition3").FindChild("Bg_tag").GetComponent<Image>().color=m_Color_Bg_tag_Hard;

			m_transform.FindChild("Condition1").FindChild("NeedCount").GetComponent<Text>().color=m_Color_NeedCount_Hard;
			m_transform.FindChild("Condition2").FindChild("NeedCount").GetComponent<Text>().color=m_Color_NeedCount_Hard;
			m_transform.FindChild("Condition3").FindChild("NeedCount").GetComponent<Text>().color=m_Color_NeedCount_Hard;
		}
	}
	private IEnumerator tryShowBoss()
	{
		yield return new WaitForEndOfFrame();
		if(m_levelManager.isModBoss)
			{
				Img_Boss.SetActive(true);
				if(!m_levelManager.isMod_CollegeSkill)
					Img_Boss.transform.localPosition+=Vector3.right*100;
			}
		else
			Img_Boss.SetActive(false);
	}
	// Update is called once per frame
	void Update () {
		if(isChangeScore)
		{
			// The step is truncated to int but is at least 1, so even a small gap at a high frame
			// rate ends at the overshoot check below; with changeCount spread over changeScoreTime
			// (0.4s) a 400-point gain adds about 16 per 60fps frame.
			int addScore=Mathf.Max(1,(int)(changeCount*Time.deltaTime/changeScoreTime));
			m_Scores+=addScore;
			// Stopping only once the shown score passes the target, then snapping back to it,
			// ensures the last frame shows the exact value.
			if(m_Scores>newScores)
			{
				isChangeScore=false;
				m_Scores=newScores;
			}
			m_ScoreText.text="Score:"+m_Scores;
			// The bar advances only while the score is animating and is not yet full; it stops at
			// the fill computed in showScore.
			if(m_GrayFillAmount<1f)
			{
				float addFillAmount=m_fillChange*Time.deltaTime/changeScoreTime;
				m_GrayFillAmount+=addFillAmount;
				if(m_GrayFillAmount>m_NewFillAmount)
				{
					m_GrayFillAmount=m_NewFillAmount;
				}
				
				m_BarGray.fillAmount=m_GrayFillAmount;

				if(m_Bubble_Go.activeInHierarchy && m_GrayFillAmount<0.93f && m_GrayFillAmount>0.03f)
				{
					// Maps the fill to a bubble angle: 0.03 gives -27 degrees, 0.48 gives 25
					// degrees and 0.93 gives 77 degrees.
					float angle=(m_GrayFillAmount-0.03f)*10400/90-27;
					m_Bubble.localRotation=Quaternion.Euler(0,0,angle);
				}
			}
			else
			{
				// Once the bar is full the bubble is hidden for good, because nothing here shows
				// it again.
				if(m_Bubble_Go.activeInHierarchy)
					m_Bubble_Go.SetActive(false);
			}
			
		}
	}

	private void initUIHead()
	{
		m_ScoreText=m_transform.FindChild("Score").FindChild("Score_Text").GetComponent<Text>();
		m_ScoreText.text="Score:"+m_Scores;

		m_StepText=m_transform.FindChild("StepOrTime").FindChild("Step_Text").GetComponent<Text>();
		// Shows the starting move count and gives LevelManager the counter's world position.
		m_StepText.text=m_levelManager.getSteps().ToString();
		m_StepPos=(Vector2)m_transform.FindChild("StepOrTime").position;
		m_levelManager.m_StepPos=m_StepPos;
	}

	public void initChallengeMod(int Score)
	{
		m_ChallengeScore.SetActive(true);
		m_Text_Score.text=Score.ToString();
	}

	//初始化星星栏
	public void setStars(float[] starPos)
	{
		// Each star is rotated 85-105*(1-p) degrees for its position p, so p=1 sits at 85 degrees
		// and p=0.5 at 32.5 degrees.
		float angle=-105;
		lightStar=0;
		for(int i=0;i<3;i++)
		{
			m_StartPos[i]=1-starPos[i];
			m_StarGos[i].transform.localRotation=Quaternion.Euler(0,0,85+angle*m_StartPos[i]);

			// In challenge mode only the first star stays visible.
			if(M_GameData.isChallengeMod&&i>0)
				m_StarGos[i].SetActive(false);
		}
	}

	public void setMaxScore(int count)
	{
		m_maxScore=count;
	}

	/// <summary>
	/// 调用该函数设置分数
	/// </summary>
	/// <param name="count">Count.</param>
	public void showScore(int count)
	{
		newScores=count;
		if(newScores>m_Scores)
		{
			isChangeScore=true;
			changeScoreTime=0.4f;
			changeCount=newScores-m_Scores;
			if(m_GrayFillAmount<1)
			{
				if(newScores>m_maxScore)
				{
					m_NewFillAmount=1;
				}
				else
				{
					m_NewFillAmount=newScores*1.0f/m_maxScore;
					
				}
				m_fillChange=m_NewFillAmount-m_GrayFillAmount;
			}
		}
		tryLightStars(newScores);
	}

	/// <summary>
	/// Lights the next star when the score ratio reaches its threshold. It then calls itself, so
	/// one big score jump can light several stars in order. Example: with a 3000 maximum and
	/// positions 0.3, 0.6 and 0.9, a jump to 2000 lights the first two stars.
	/// </summary>
	private void tryLightStars(int newScores)
	{
		// In challenge mode only the first star is shown, so no later call lights another.
		if(lightStar<3&&!(M_GameData.isChallengeMod&&lightStar>0))
		{
			if(newScores*1.0f/m_maxScore>=1-m_StartPos[lightStar])
			{
				LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.LightStar+(lightStar+1));
				StartCoroutine(lightingAStar(lightStar));
				lightStar++;

				// Saves the best star count for the current map level, and only when it improves.
				if(lightStar>M_GameData.getLevelStar(M_GameData.getMapLevel()))
				{
					M_GameData.setLevelStar(M_GameData.getMapLevel(),lightStar);
				}
					

				if(M_GameData.isChallengeMod&&lightStar>0)
					return;
				tryLightStars(newScores);
			}
			
		}
	}

	/// <summary>
	/// Attaches the shine animation to the star and then, after 0.1 seconds, swaps the star to its
	/// lit sprite.
	/// </summary>
	private IEnumerator lightingAStar(int n)
	{
		GameObject m_starAnimation=ScoreManager.Instance.LightingAUIStar(Vector2.zero,m_StarGos[n].transform.localRotation);
		m_starAnimation.transform.parent=m_StarGos[n].transform;
		m_starAnimation.transform.localPosition=new Vector2(18,-258);
		m_starAnimation.GetComponent<EvaluateAnim>().setShiningStar();
		yield return new WaitForSeconds(0.1f);
		m_StarGos[n].GetComponent<Image>().sprite=m_Stars[1];
	}

	public void changeStep(int step)
	{
		// Negative step counts are shown as 0.
		if(step<0)
		{
			step=0;
		}
		m_StepText.text=step.ToString();
	}

	//设置条件
	public void ResetCondition(int index,Sprite m_collectItem,Vector2 m_scale,Quaternion m_rotation,int NeedsCount, int OwnsCount)
	{
		if(index==1)
		{
			needCount1=NeedsCount; 
			ownCount1=OwnsCount;
			m_fullImage1.enabled=false;
		}
		else if(index==2)
		{
			needCount2=NeedsCount; 
			ownCount2=OwnsCount;
			m_fullImage2.enabled=false;
		}
		else
		{
			needCount3=NeedsCount;
			ownCount3=OwnsCount;
			m_fullImage3.enabled=false;
		}

		if(!m_activeConditions.Contains(m_transform.FindChild("Condition"+index)))
			m_activeConditions.Add(m_transform.FindChild("Condition"+index));

		//设置样式
		m_transform.FindChild("Condition"+index).FindChild("NeedItem").GetComponent<Image>().sprite=m_collectItem;
		m_transform.FindChild("Condition"+index).FindChild("NeedItem").GetComponent<Image>().SetNativeSize();
		m_transform.FindChild("Condition"+index).FindChild("NeedItem").localScale=(Vector3)m_scale;
		m_transform.FindChild("Condition"+index).FindChild("NeedItem").localRotation=m_rotation;
		m_transform.FindChild("Condition"+index).FindChild("NeedCount").GetComponent<Text>().text=OwnsCount+"/"+NeedsCount;
		// Needs above 100 get a wider background.
		if(NeedsCount>100)
		{
			m_transform.FindChild("Condition"+index).FindChild("Bg_tag").GetComponent<RectTransform>().sizeDelta=new Vector2(350,140);
		}
	}
	
	//隐藏收集目标
	public void hideCondition(int n)
	{
		// n names the first target to hide, so 1 hides all three and 2 hides targets 2 and 3.
		switch (n) {
		case 1:
			m_transform.FindChild("Condition1").gameObject.SetActive(false);
			m_transform.FindChild("Condition2").gameObject.SetActive(false);
			m_transform.FindChild("Condition3").gameObject.SetActive(false);
			break;
		case 2:
			m_transform.FindChild("Condition2").gameObject.SetActive(false);
			m_transform.FindChild("Condition3").gameObject.SetActive(false);
			break;
		case 3:
			m_transform.FindChild("Condition3").gameObject.SetActive(false);
			break;
		}

	}
	
	/// <summary>
	/// 增量收集到了多少该物品
	/// </summary>
	/// <param name="n">N.</param>
	public void addOwnCount(int index,int n)
	{
		string countText;
		if(index==1)
		{
			ownCount1+=n;
			countText=ownCount1+"/"+needCount1;
			if(ownCount1>=needCount1)
			{
				m_fullImage1.enabled=true;
				m_needCountText1.enabled=false;
				m_levelManager.isCollection1Full=true;
				m_levelManager.StartEasyMode();
				if(!isTargetFinish[0])
				{
					LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Target_Finished);
					isTargetFinish[0]=true;
				}
			}
		}
		else if(index==3)
		{
			ownCount3+=n;
			countText=ownCount3+"/"+needCount3;
			if(ownCount3>=needCount3)
			{
				m_fullImage3.enabled=true;
				m_needCountText3.enabled=false;
				m_levelManager.isCollection3Full=true;
				m_levelManager.StartEasyMode();
				if(!isTargetFinish[2])
				{
					LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Target_Finished);
					isTargetFinish[2]=true;
				}
			}
		}
		else
		{
			ownCount2+=n;
			countText=ownCount2+"/"+needCount2;
			if(ownCount2>=needCount2)
			{
				m_fullImage2.enabled=true;
				m_needCountText2.enabled=false;
				m_levelManager.isCollection2Full=true;
				m_levelManager.StartEasyMode();
				if(!isTargetFinish[1])
				{
					LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Target_Finished);
					isTargetFinish[1]=true;
				}
			}
		}
		m_transform.FindChild("Condition"+index).FindChild("NeedCount").GetComponent<Text>().text=countText;
		
		Animation anim=m_transform.FindChild("Condition"+index).FindChild("NeedItem").GetComponent<Animation>();
		// The punch animation is restarted from its first frame on every collection.
		anim.Stop();
		anim.Play("Punch2");
		anim["Punch2"].normalizedTime=0;
		anim.wrapMode=WrapMode.Once;
		
		
		
		// Unused targets keep a need of 0 and an own count of 0, so they count as met. The level
		// ends once the targets that are set are all complete.
		if(ownCount1>=needCount1&&ownCount2>=needCount2&&ownCount3>=needCount3)
		{
			m_levelManager.EndLevel("Level Complete!",true);
		}
		
		float m_time=Time.time;
		// At most one effect is spawned per target every 0.5 seconds, and only into an empty slot
		// of that target's pair.
		if(m_time-m_CollectTimes[index-1]>0.5)
		{
			if(m_CollectEffects[index*2-2]==null)
			{
				m_CollectEffects[index*2-2]=CreateEffect(index);
				m_CollectTimes[index-1]=m_time;
			}
			else if(m_CollectEffects[index*2-1]==null)
			{
				m_CollectEffects[index*2-1]=CreateEffect(index);
				m_CollectTimes[index-1]=m_time;
			}
		}
	}
	
	/// <summary>
	/// 该函数返回的是该关卡要求第n种物品的
	/// </summary>
	/// <returns>要求数量，已收集的数量.</returns>
	/// <param name="n">N.</param>
	public M_Functions.LevelTarget GetLevelTarget(int n)
	{
		M_Functions.LevelTarget m_target=new M_Functions.LevelTarget();
		switch(n)
		{
		case 1:
			m_target.NeedCount=needCount1;m_target.OwnCount=ownCount1;
			m_target.m_TargetSprite=m_transform.FindChild("Condition"+n).FindChild("NeedItem").GetComponent<Image>().sprite;
			m_target.ImageRotation=m_transform.FindChild("Condition"+n).FindChild("NeedItem").localRotation;
			break;
		case 2:
			m_target.NeedCount=needCount2;m_target.OwnCount=ownCount2;
			m_target.m_TargetSprite=m_transform.FindChild("Condition"+n).FindChild("NeedItem").GetComponent<Image>().sprite;
			m_target.ImageRotation=m_transform.FindChild("Condition"+n).FindChild("NeedItem").localRotation;
			break;
		case 3:
			m_target.NeedCount=needCount3;m_target.OwnCount=ownCount3;
			m_target.m_TargetSprite=m_transform.FindChild("Condition"+n).FindChild("NeedItem").GetComponent<Image>().sprite;
			m_target.ImageRotation=m_transform.FindChild("Condition"+n).FindChild("NeedItem").localRotation;
			break;
		}
		return m_target;
	}
	
	private GameObject CreateEffect(int index)
	{
		// Placed at the target with a random offset of -20 to 20 on every axis plus 30 up. The
		// sort order of 220 decides its draw order.
		GameObject g=PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect,
		                                                m_transform.FindChild("Condition"+index).position+Vector3.one*Random.Range(-20,20)+Vector3.up*30,
		                                                Quaternion.identity).gameObject;
		g.GetComponent<MultyExPlosionEffect>().setAnimation("MB");
		g.GetComponent<MeshRenderer>().sortingOrder=220;
		return g;
	}
	
	/// <summary>
	/// Returns the eligible target (1-3) with the lowest own/need ratio, or 0 if none qualify. A
	/// target qualifies if it has a nonzero need and its LevelManager collection value is between 1
	/// and 7. rate starts at 1, so targets 2 and 3 must be below 100% to win. Target 1 wins
	/// outright when isCheckComplete is false.
	/// </summary>
	public int FindLeakCollection(bool isCheckComplete=false)
	{
		int result=0;
		float rate=1;
		if(needCount1!=0&&(int)m_levelManager.m_Collections[0]>0&&(int)m_levelManager.m_Collections[0]<8)
		if(!isCheckComplete||rate>ownCount1*1.0f/needCount1)
		{
			result=1;
			rate=ownCount1*1.0f/needCount1;
		}
		if(needCount2!=0&&(int)m_levelManager.m_Collections[1]>0&&(int)m_levelManager.m_Collections[1]<8&&rate>ownCount2*1.0f/needCount2)
		{
			rate=ownCount2*1.0f/needCount2;
			result=2;
		}
		if(needCount3!=0&&(int)m_levelManager.m_Collections[2]>0&&(int)m_levelManager.m_Collections[2]<8&&rate>ownCount3*1.0f/needCount3)
		{
			// rate is not updated after this, because no later target compares against it.
			result=3;
		}

		return result;
	}
	public bool isReadyToEasyMode()
	{
		//判断是否满足简单模式的开启规则
		return true;
	}
	public float CollectRate(int n){
		float result=0;
		switch (n) {
		case 1:
			// A target with no need reports 1, meaning complete.
			result=needCount1==0?1:ownCount1*1.0f/needCount1;
			break;
		case 2:
			result=needCount2==0?1:ownCount2*1.0f/needCount2;
			break;
		case 3:
			result=needCount3==0?1:ownCount3*1.0f/needCount3;
			break;
		}
		return result;
	}

	/// <summary>
	/// 设置大招个数
	/// </summary>
	/// <param name="n">N.</param>
	public void SetCollegeSkillCount(int n)
	{
		m_skillCount=n;
		switch(m_skillCount)
		{
		case 0:
			m_CollegeSkillPart.SetActive(false);
			m_CollegeSkillPart_N.SetActive(false);
			break;
		case 1:
			m_CollegeSkillPart_N.SetActive(false);
			showLoadingImage();
			break;
		default:
			showLoadingImage();
			break;
		}

	}


	private void showLoadingImage()
	{
	}
	private void LoadSkillSprite(Sprite m_sprite)
	{
	}
	private void LoadSkillSprite_N(Sprite m_sprite)
	{
	}

	/// <summary>
	/// 设置学院模式下的大招
	/// </summary>
	/// <param name="m_skill">M_skill.</param>
	/// <param name="m_skill_N">M_skill_N.</param>
	public void SetCollegeSkill(M_CollegeSkill m_skill,M_CollegeSkill m_skill_N)
	{
		// Does nothing until SetCollegeSkillCount has set at least one skill.
		if(m_skillCount<1)
			return;

		if(m_skillCount>1)
		{
			//备选头像
			m_Image_SkillType_N.sprite=m_SkillIcons[(int)m_skill_N.Index];
			m_Image_SkillType_N.SetNativeSize();
			// 0 means the collection type has no entry in LevelManager.m_Needs, so the old sprite
			// is kept.
			int index_N=CheckCollegeCollectionIndex(m_skill_N.Collections);
			if(index_N!=0)
			{
				m_Image_SkillCollections_N.sprite=m_levelManager.m_Needs[index_N];
				m_Image_SkillCollections_N.SetNativeSize();
			}
		}

		if(m_ActiveSkill==null)
		{
			m_ActiveSkill=m_skill;
		}
		switch(m_skill.Index)
		{
		case M_CollegeSkillIndex.Xiaomi:
			m_levelManager.isModBless=true;
			break;
		default:

			break;
		}
		
		m_Image_SkillType.sprite=m_SkillIcons[(int)m_skill.Index];
		m_Image_SkillType.SetNativeSize();

		m_Image_SkillMan.sprite=Sprites_SkillHead[(int)m_skill.Index];

		int index=CheckCollegeCollectionIndex(m_skill.Collections);
		if(index!=0)
		{
			m_Image_SkillCollections.sprite=m_levelManager.m_Needs[index];
			m_Image_SkillCollections.SetNativeSize();
		}

		m_skillCollectionNeeds=m_skill.NeedCount;

		// The reference comparison detects a switch between skills. The active count is parked in
		// the slot for the outgoing skill and the other skill's count is loaded. Example: skill 1
		// at 5, then switch, gives have1=5 and have=have2.
		if(m_ActiveSkill!=m_skill)
		{
			m_ActiveSkill=m_skill;
			isSkill1=!isSkill1;
			if(isSkill1)
			{
				m_skillCollectionHave2=m_skillCollectionHave;
				m_skillCollectionHave=m_skillCollectionHave1;
			}
			else
			{
				m_skillCollectionHave1=m_skillCollectionHave;
				m_skillCollectionHave=m_skillCollectionHave2;
			}
		}
		RefreshCollections();
	}

	/// <summary>
	/// Maps a collection kind to its sprite index in LevelManager.m_Needs; unlisted kinds give 0.
	/// </summary>
	private int CheckCollegeCollectionIndex(Collections m_C_Collection)
	{
		int result=0;
		switch(m_C_Collection)
		{
		case Collections.Item_B:
			result=2;
			break;
		case Collections.Item_G:
			result=3;
			break;
		case Collections.Item_O:
			result=4;
			break;
		case Collections.Item_R:
			result=5;
			break;
		case Collections.Item_V:
			result=6;
			break;
		case Collections.Item_Y:
			result=7;
			break;
		case Collections.Specail_B:
			result=8;
			break;
		case Collections.Specail_P:
			result=9;
			break;
		case Collections.Book:
			result=11;
			break;
		case Collections.Item_Bless:
			result=12;
			break;
		}
		return result;
	}

	private void RefreshCollections()
	{
		m_Text_SkillCollections.text=m_skillCollectionHave+"/"+m_skillCollectionNeeds;
	}

	/// <summary>
	/// 增加技能条进度
	/// </summary>
	/// <param name="n">N.</param>
	public void AddCollegeCollection(int n)
	{
		// n may be negative (see LaunchSkill); a negative amount also clears LevelManager's
		// launching flag.
		m_skillCollectionHave+=n;
		RefreshCollections();
		if(m_levelManager.isCollegeSkillLaunching&&n<0)
			m_levelManager.isCollegeSkillLaunching=false;
		// Killing running tweens first keeps repeated punches from stacking on a scale that has
		// already been changed.
		m_skillColletion.transform.DOKill();
		m_skillColletion.transform.localScale=Vector2.one*0.55f;
		m_skillColletion.transform.DOPunchScale(Vector2.one*0.3f,1,10,1);
	}

	/// <summary>
	/// Adds one full skill requirement on top of the current count.
	/// </summary>
	public void SetCollegeCollectionFull()
	{
		AddCollegeCollection(m_skillCollectionNeeds);

	}

	public void LaunchSkill()
	{
		// Spends exactly one requirement's worth, so any excess carries over.
		if(m_skillCollectionHave>=m_skillCollectionNeeds)
		{
			AddCollegeCollection(-m_skillCollectionNeeds);
			RefreshCollections();
		}
	}

	/// <summary>
	/// 技能条是否满
	/// </summary>
	/// <returns><c>true</c>, if skill ready was ised, <c>false</c> otherwise.</returns>
	public bool isSkillReady()
	{
		if(m_skillCollectionNeeds>m_skillCollectionHave)
			return false;
		return true;
	}

	void addListener(GameObject m_obj)
	{
		// Tapping the main college skill bar is routed to OnButtonClick.
		EventTriggerListener.Get(m_obj).onClick = OnButtonClick;

	}

	
	void OnButtonClick(GameObject go)
	{
		
		// Every tap on the main bar spawns a click effect. With two skills it also pulses the bar
		// and asks LevelManager to exchange them, swapping the head sprites only if that succeeds.
		if(go==m_CollegeSkillPart)
		{
			GameObject g=PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect,go.transform.position,Quaternion.identity).gameObject;
			g.GetComponent<MultyExPlosionEffect>().setAnimation("JN_DJ");
			g.GetComponent<MeshRenderer>().sortingOrder=500;

			//切换技能头像
			if(m_skillCount>1)
			{
				m_CollegeSkillPart.transform.localScale=Vector2.one;
				m_CollegeSkillPart.transform.DOPunchScale(Vector2.one*0.8f,1,10,1);
				if(m_levelManager.ExchangeCollegeSkill())
				{
					if(m_Image_SkillMan.sprite==m_Sprite_Skill&&m_Sprite_Skill_N!=null)
					{
						m_Image_SkillMan_N.sprite=m_Sprite_Skill;
						m_Image_SkillMan.sprite=m_Sprite_Skill_N;
					}
					else if(m_Sprite_Skill!=null)
					{
						m_Image_SkillMan_N.sprite=m_Image_SkillMan.sprite;
						m_Image_SkillMan.sprite=m_Sprite_Skill;
					}
				}
			}
			
		}
	}

	/// <summary>
	/// Must run after the ResetCondition calls, because it lays out only the registered targets.
	/// One target uses slot 1 (the centre), two use slots 3 and 4, and three use slots 0 to 2, each
	/// moved 130 units down.
	/// </summary>
	public void SetCollectionsPos(bool isMod_CollegeSkill)
	{
		Vector2 m_1,m_2,m_3,m_4,m_5;
		if(isMod_CollegeSkill)
		{
			m_1=new Vector2(-260,0);
			m_2=new Vector2(20,0);
			m_3=new Vector2(300,0);
			m_4=new Vector2(-150,0);
			m_5=new Vector2(190,0);
		}else
		{
			m_1=new Vector2(-190,0);
			m_2=new Vector2(160,0);
			m_3=new Vector2(510,0);
			m_4=new Vector2(-190+100,0);
			m_5=new Vector2(300,0);
		}
		ArrayList posAll=new ArrayList();
		posAll.Add(m_1);
		posAll.Add(m_2);
		posAll.Add(m_3);
		posAll.Add(m_4);
		posAll.Add(m_5);
		
		int j=0;
		switch(m_activeConditions.Count)
		{
		case 1:
			j=1;
			break;
		case 2:
			j=3;
			break;
		}
		for(int i=0;i<m_activeConditions.Count;i++)
		{
			((Transform)m_activeConditions[i]).localPosition=(Vector3)((Vector2)posAll[j+i]+Vector2.down*130);
		}
		
		
		// Publishes the final world positions of all three targets to LevelManager, including
		// hidden ones.
		m_levelManager.m_CollectionPos1=(Vector2)m_transform.FindChild("Condition1").position;
		m_levelManager.m_CollectionPos2=(Vector2)m_transform.FindChild("Condition2").position;
		m_levelManager.m_CollectionPos3=(Vector2)m_transform.FindChild("Condition3").position;
	}

}
