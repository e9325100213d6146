using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Spine;

/// <summary>
/// The level's rules: it reads the level file, holds the goals, steps, score, boss, college skill,
/// guides, harvest and revive, and answers M_GamePlay, the managers and the header.
/// Inspector fields (set on the scene object): m_Items (colour pieces, index = colour-1), m_Needs
/// (goal icons, index = CIN type), m_BossBlood (BloodManager pip), m_HarvestHero
/// (Hero_HarvestManager), m_GuideCanvas (GuideCanvasManager), m_GoldKey (GoldKeyManager), m_PendItem
/// (PendItemManager sun/cloud), m_LevelTarget (LevelTargetManager goal banner), m_Edge (board edge
/// piece).
/// </summary>
public class LevelManager : MonoBehaviour {
	public static LevelManager Instance = null;

	public GameObject[] m_Items;
	public Sprite[] m_Needs;
	public Transform m_BossBlood;
	public GameObject m_HarvestHero;
	public GameObject m_GuideCanvas;
	public GameObject m_GoldKey;
	public GameObject m_PendItem;
	public GameObject m_LevelTarget;
	public GameObject m_Edge;

	//关卡数据
	[HideInInspector]public int[] map=new int[81];
	[HideInInspector]public ArrayList m_PreLoadItems=new ArrayList();
	[HideInInspector]public int[] ColumnTopLine=new int[9];
	[HideInInspector]public int[] SpecialNeeds=new int[3];
	[HideInInspector]public Collections[] m_Collections=new Collections[3];
	[HideInInspector]public M_ItemColor m_CollegeCollection=M_ItemColor.Color_Null;
	[HideInInspector]public string m_levelGoals=string.Empty;
	[HideInInspector]public SquareManager[,] floorPool;
	[HideInInspector]public UIHeadManager m_UIHeadManager;
	[HideInInspector]public BossManager m_bossManager;

	//位置
	[HideInInspector]public Vector2 m_CollectionPos1;
	[HideInInspector]public Vector2 m_CollectionPos2;
	[HideInInspector]public Vector2 m_CollectionPos3;
	[HideInInspector]public Vector2 m_CollegeCollectionPos;
	[HideInInspector]public Vector2 m_StepPos;
	[HideInInspector]public Vector2 m_HeroCollectPos;
	[HideInInspector]public Vector2 m_bossPos;
	[HideInInspector]public Vector2 ActivePosMin_Guide;
	[HideInInspector]public Vector2 ActivePosMax_Guide;

	//数量
	[HideInInspector]public int BombStepInLevel=5;
	[HideInInspector]public int BombsInLevel;
	[HideInInspector]public int MaxBombs;
	[HideInInspector]public int m_MagicBottleInGame;
	[HideInInspector]public int m_TotleMagicBottle;
	[HideInInspector]public int maxMagicBottles;
	[HideInInspector]public int m_specailItemInGame;
	[HideInInspector]public int ReviveTime;
	[HideInInspector]public int BossBloods;
	[HideInInspector]public int BossBloodRest;
	[HideInInspector]public int BossSkillBlood;
	[HideInInspector]public int m_scoreInLevel;
	[HideInInspector]public int m_ChallengeScore;

	[HideInInspector]public List<Vector2> m_KeyPoses=new List<Vector2>();
	[HideInInspector]public List<Vector2> m_KeyVisablePoses=new List<Vector2>();
	[HideInInspector]public ArrayList m_PCLists=new ArrayList();

	//模式
	[HideInInspector]public bool isModBoss;
	[HideInInspector]public bool isMod_Hard;
	[HideInInspector]public bool isMod_Guide;
	[HideInInspector]public bool isModBless;
	[HideInInspector]public bool isModKey;
	[HideInInspector]public bool isMod_Collect;
	[HideInInspector]public bool isMod_CollegeSkill;
	[HideInInspector]public bool isMod_BombBox;
	[HideInInspector]public bool isMod_Dragon;
	[HideInInspector]public bool isMod_MagicBottle;
	[HideInInspector]public bool isMod_MagicGrass;
	[HideInInspector]public bool isMod_SantaGift;
	[HideInInspector]public bool isMod_Scorched;
	[HideInInspector]public bool isMod_SpecailCollect;

	//状态
	[HideInInspector]public bool isGameOver;
	[HideInInspector]public bool isGuiding;
	[HideInInspector]public bool isSwapToStopGuide;
	[HideInInspector]public bool isCollection1Full;
	[HideInInspector]public bool isCollection2Full;
	[HideInInspector]public bool isCollection3Full;
	[HideInInspector]public bool isCollegeSkillLaunching;
	[HideInInspector]public bool isFirstLightning=true;
	[HideInInspector]public bool isNewTurn;
	[HideInInspector]public bool isBatTryHurtBoss;
	[HideInInspector]public bool isHurtBoss;
	[HideInInspector]public bool isBossSkillLaunch;
	[HideInInspector]public bool isBossSheild;
	[HideInInspector]public bool IsBossDead;
	[HideInInspector]public bool NoMoreTarget;

	private int m_steps;
	private int m_colorCount=6;
	private int[] m_needCounts=new int[3];
	private int[] m_needTypes=new int[3];
	private float[] m_starScores=new float[3];
	private int m_maxScore=3000;
	private float m_CollectionRate=1;
	private bool isLevelEnd;
	private bool isRateReset;
	private int m_bossTurn;

	private M_CollegeSkill m_Skill;
	private M_CollegeSkill m_Skill_N;

	private ArrayList m_Guides=new ArrayList();
	private int m_guideIndex;
	private GuideCanvasManager m_guideCanvasManager;

	private ArrayList m_KeyInfos=new ArrayList();
	private ArrayList m_GoldKeys=new ArrayList();
	private ArrayList m_SunPoses=new ArrayList();
	private ArrayList m_Suns=new ArrayList();
	private ArrayList m_Clouds=new ArrayList();
	private ArrayList m_SantaGifts=new ArrayList();
	private ArrayList m_BloodPips=new ArrayList();
	private Hero_HarvestManager m_harvestHero;
	private HeroManager m_hero;

	void Awake()
	{
		Instance=this;
		TextAsset ta=Resources.Load("Maps/"+M_GameData.getMapLevel()) as TextAsset;
		ReadLevel(ta.text);
	}

	void Start()
	{
		// The header registers itself in its own Start, so its goals are set up one frame later.
		StartCoroutine(initUIHead());
	}

	/// <summary>
	/// Level file Resources/Maps/&lt;level&gt;: one tag a line, its fields after a space, split by "/".
	/// A tag is matched with StartsWith in the order below, as PopupManager and ChallengeManager do.
	///   CIN1..CIN3 type/a/b  goal slot 1..3; type = index of the goal icon (m_Needs): 2..7 colours
	///                        B,G,O,R,V,Y, 8 box, 9 pumpkin, 10 big key (also the sun), 1 small key,
	///                        11 book, 12 bless rune, 13 dragon egg; 0 = no goal. Count = a+b.
	///   GM n                 1 collect runes, 2 drop the pumpkins, 3 boss, 4 find the key
	///   CS s/c/n[/s2]        college skill s (M_CollegeSkillIndex) charged by colour c (1..7), n
	///                        pieces a charge; s2 = the second skill the header can switch to
	///   HARD 1               hard level
	///   ROW r c0/../c8       board row r (0 = bottom): cell codes = M_SquareState, 0 no cell, 14 a
	///                        cell without pieces, 15 pumpkin, 28 magic bottle; missing rows are 0
	///   ITEM k/v/x/y         preloaded piece: kind (M_ItemType; 6 special, 7 stone with v = state+1000,
	///                        13 dragon egg), value (colour, for kinds 0,3,4 colour+1), column, row
	///   STEP n               moves
	///   COLOR n              colours 1..n of the pieces
	///   STAR s1/s2/s3/max    the three star scores and the score of a full bar
	///   BOSS hp/skill        boss health pips, and how many of the last ones are skill (shield) pips
	///   BOMB n/max           bomb box countdown and the most bomb boxes at a time
	///   BOTTLE max/total     magic bottles at a time and in the whole level
	///   KEY big/x2/y2/rot    gold key: 1 big, 0 small; centre cell times 2; rotation 0 or 90
	///   SUN x/y              hidden sun over the 2x2 cells from (x,y)
	///   GROW 1               grow mode
	///   GOAL text            goal text of the banner
	///   GUIDE wx/wy/sx/sy/hero/fx/fy/tx/ty/finger/end/text   one guide step (M_GuideInfo fields)
	/// </summary>
	private void ReadLevel(string text)
	{
		string[] levelInfo=text.Split(new string[]{"\n"},System.StringSplitOptions.RemoveEmptyEntries);
		int gameMode=0;
		M_GameData.isModGrow=false;
		foreach(string line in levelInfo)
		{
			string s=line.Trim();
			if(s.StartsWith("CIN"))
			{
				int slot=int.Parse(s.Substring(3,1))-1;
				int[] v=ReadInts(s.Substring(4));
				m_needTypes[slot]=v[0];
				m_needCounts[slot]=v[0]==0?0:v[1]+v[2];
				m_Collections[slot]=TypeToCollection(v[0]);
			}
			else if(s.StartsWith("CS"))
			{
				int[] v=ReadInts(s.Substring(2));
				if(v.Length>2)
				{
					m_CollegeCollection=(M_ItemColor)v[1];
					m_Skill=NewSkill(v[0],v[1],v[2]);
				}
				if(v.Length>3)
				{
					m_Skill_N=NewSkill(v[3],v[1],v[2]);
				}
			}
			else if(s.StartsWith("GM"))
			{
				gameMode=int.Parse(s.Substring(2).Trim());
			}
			else if(s.StartsWith("HARD"))
			{
				isMod_Hard=ReadInts(s.Substring(4))[0]==1;
			}
			else if(s.StartsWith("ROW"))
			{
				int[] v=ReadInts(s.Substring(3).Trim().Replace(" ","/"));
				for(int col=0;col<9;col++)
				{
					map[v[0]*9+col]=v[col+1];
				}
			}
			else if(s.StartsWith("ITEM"))
			{
				m_PreLoadItems.Add(ReadInts(s.Substring(4)));
			}
			else if(s.StartsWith("STEP"))
			{
				m_steps=ReadInts(s.Substring(4))[0];
			}
			else if(s.StartsWith("COLOR"))
			{
				m_colorCount=ReadInts(s.Substring(5))[0];
			}
			else if(s.StartsWith("STAR"))
			{
				int[] v=ReadInts(s.Substring(4));
				m_maxScore=v[3];
				for(int i=0;i<3;i++)
				{
					m_starScores[i]=v[i]*1.0f/m_maxScore;
				}
			}
			else if(s.StartsWith("BOSS"))
			{
				int[] v=ReadInts(s.Substring(4));
				BossBloods=v[0];
				BossSkillBlood=v[1];
				BossBloodRest=BossBloods;
			}
			else if(s.StartsWith("BOMB"))
			{
				int[] v=ReadInts(s.Substring(4));
				BombStepInLevel=v[0];
				MaxBombs=v[1];
			}
			else if(s.StartsWith("BOTTLE"))
			{
				int[] v=ReadInts(s.Substring(6));
				isMod_MagicBottle=true;
				maxMagicBottles=v[0];
				m_TotleMagicBottle=v[1];
			}
			else if(s.StartsWith("KEY"))
			{
				int[] v=ReadInts(s.Substring(3));
				m_KeyInfos.Add(v);
				m_KeyPoses.Add(new Vector2(v[1]/2f,v[2]/2f));
			}
			else if(s.StartsWith("SUN"))
			{
				int[] v=ReadInts(s.Substring(3));
				m_SunPoses.Add(new Vector2(v[0],v[1]));
			}
			else if(s.StartsWith("GROW"))
			{
				M_GameData.isModGrow=ReadInts(s.Substring(4))[0]==1;
			}
			else if(s.StartsWith("GOAL"))
			{
				m_levelGoals=s.Substring(4).Trim();
			}
			else if(s.StartsWith("GUIDE"))
			{
				m_Guides.Add(ReadGuide(s.Substring(5)));
			}
		}

		for(int i=0;i<3;i++)
		{
			int type=(int)m_Collections[i];
			if(type>0&&type<8)
				isMod_Collect=true;
			else if(m_Collections[i]==Collections.Specail_B||m_Collections[i]==Collections.Specail_P)
			{
				isMod_SpecailCollect=true;
				SpecialNeeds[i]=m_needCounts[i];
			}
			else if(m_Collections[i]==Collections.Key_B||m_Collections[i]==Collections.Key_S)
				isModKey=true;
		}
		switch(gameMode)
		{
		case 1:
			isMod_Collect=true;
			break;
		case 2:
			isMod_SpecailCollect=true;
			break;
		case 3:
			isModBoss=true;
			break;
		case 4:
			isModKey=true;
			break;
		}
		if(m_levelGoals==string.Empty)
			m_levelGoals=GoalText(gameMode);

		isMod_CollegeSkill=m_Skill!=null;
		isMod_Guide=m_Guides.Count>0&&M_GameData.getLevelStar(M_GameData.getMapLevel())<1;

		// New pieces enter at the highest row of each column that can hold a piece (not the boss
		// body or a gift, which never leave).
		for(int col=0;col<9;col++)
		{
			ColumnTopLine[col]=0;
			for(int row=8;row>=0;row--)
			{
				int code=map[row*9+col];
				if(code!=0&&code!=14&&code<100&&code!=(int)M_SquareState.Boss&&code!=(int)M_SquareState.BossBlock&&code!=(int)M_SquareState.SantaGift)
				{
					ColumnTopLine[col]=row;
					break;
				}
			}
		}
		if(M_GameData.isChallengeMod)
		{
			M_Functions.WinnerInfo winner=M_GameData.getWinnerInfo(M_GameData.getMapLevel());
			if(winner!=null)
				m_ChallengeScore=winner.score;
		}
	}

	private int[] ReadInts(string text)
	{
		string[] fields=text.Trim().Split(new string[]{"/"},System.StringSplitOptions.RemoveEmptyEntries);
		int[] result=new int[fields.Length];
		for(int i=0;i<fields.Length;i++)
		{
			result[i]=int.Parse(fields[i].Trim());
		}
		return result;
	}

	private M_GuideInfo ReadGuide(string text)
	{
		string[] fields=text.Trim().Split(new string[]{"/"},System.StringSplitOptions.None);
		System.Globalization.CultureInfo culture=System.Globalization.CultureInfo.InvariantCulture;
		M_GuideInfo info=new M_GuideInfo();
		info.WindowPos=new Vector2(float.Parse(fields[0],culture),float.Parse(fields[1],culture));
		info.WindowScale=new Vector2(float.Parse(fields[2],culture),float.Parse(fields[3],culture));
		info.HeroPos=int.Parse(fields[4]);
		info.FingerStartPos=new Vector2(float.Parse(fields[5],culture),float.Parse(fields[6],culture));
		info.FingerStopPos=new Vector2(float.Parse(fields[7],culture),float.Parse(fields[8],culture));
		info.FingerMod=int.Parse(fields[9]);
		info.EndMod=int.Parse(fields[10]);
		info.GuideText=fields[11].Trim();
		return info;
	}

	/// <summary>
	/// The CIN type is the goal icon index; the same numbers UIHeadManager uses for m_Needs.
	/// </summary>
	private Collections TypeToCollection(int type)
	{
		switch(type)
		{
		case 0:
			return (Collections)0;
		case 1:
			return Collections.Key_S;
		case 8:
			return Collections.Specail_B;
		case 9:
			return Collections.Specail_P;
		case 10:
			return Collections.Key_B;
		case 11:
			return Collections.Book;
		case 12:
			return Collections.Item_Bless;
		case 13:
			return (Collections)M_ItemColor.Color_Dragon1;
		default:
			return (Collections)(type-1);
		}
	}

	private M_CollegeSkill NewSkill(int index,int color,int need)
	{
		M_CollegeSkill skill=new M_CollegeSkill();
		skill.Index=(M_CollegeSkillIndex)index;
		skill.Collections=(Collections)color;
		skill.NeedCount=need;
		// How many cells one launch acts on, as the loading hints say (Break 3 ices, Hit 2 books...).
		int[] targets=new int[]{5,3,1,1,1,3,2,2,2,2,3,2};
		skill.PrivateParameter=index>=0&&index<targets.Length?targets[index]:1;
		return skill;
	}

	private string GoalText(int gameMode)
	{
		switch(gameMode)
		{
		case 2:
			return "Drop the pumpkins";
		case 3:
			return "Beat the Puppet";
		case 4:
			return "Find the key";
		}
		return "Collect magic runes";
	}

	private IEnumerator initUIHead()
	{
		yield return null;
		while(m_UIHeadManager==null)
			yield return null;
		m_UIHeadManager.initColor();
		for(int i=0;i<3;i++)
		{
			if((int)m_Collections[i]==0)
			{
				m_UIHeadManager.hideCondition(i+1);
				break;
			}
			int type=m_needTypes[i];
			float size=1;
			Quaternion rotation=Quaternion.identity;
			if(type==8||type==9)
			{
				size=type==8?0.4f:0.6f;
				rotation=Quaternion.Euler(0,0,-60f);
			}
			else if(type==10)
				size=0.7f;
			m_UIHeadManager.ResetCondition(i+1,m_Needs[type],Vector2.one*size,rotation,m_needCounts[i],0);
		}
		m_UIHeadManager.SetCollectionsPos(isMod_CollegeSkill);
		m_UIHeadManager.setMaxScore(m_maxScore);
		m_UIHeadManager.setStars(m_starScores);
		m_UIHeadManager.changeStep(m_steps);
		m_UIHeadManager.SetCollegeSkillCount(m_Skill==null?0:(m_Skill_N==null?1:2));
		if(m_Skill!=null)
			m_UIHeadManager.SetCollegeSkill(m_Skill,m_Skill_N==null?m_Skill:m_Skill_N);
		if(M_GameData.isChallengeMod)
			m_UIHeadManager.initChallengeMod(m_ChallengeScore);
		UpdateCollectionRate();
		Instantiate(m_LevelTarget,Vector2.zero,Quaternion.identity);
	}

	#region 步数和分数
	public int getSteps()
	{
		return m_steps;
	}

	public void moveOnce()
	{
		// Two harvest rounds can overlap (a bat landing restarts the check) and both test for a
		// step left before their wait; no step is spent below zero.
		if(m_steps<=0)
			return;
		m_steps--;
		if(m_UIHeadManager!=null)
			m_UIHeadManager.changeStep(m_steps);
		// Five moves left: the hero comes on to warn the player.
		if(m_steps==5&&!M_GamePlay.Instance.isHarvest&&m_UIHeadManager!=null)
		{
			GameObject hero=(GameObject)Instantiate(m_UIHeadManager.m_Hero,m_UIHeadManager.m_Hero.transform.position,Quaternion.identity);
			m_hero=hero.GetComponent<HeroManager>();
			m_hero.GetComponent<SkeletonAnimation>().state.SetAnimation(0,"5moves",false);
		}
		UpdateCollectionRate();
	}

	public void AdsAddStep()
	{
		m_steps+=5;
		m_UIHeadManager.changeStep(m_steps);
		if(isGameOver)
			PlayOn();
	}

	public void Revive()
	{
		ReviveTime++;
		// A bomb that went off is set back to its start count, so the revived board is playable.
		GameObject[,] items=M_GamePlay.Instance.ItemPool;
		for(int i=0;i<9;i++)
		{
			for(int j=0;j<9;j++)
			{
				if(items[i,j]!=null&&items[i,j].GetComponent<ItemManager>().ItemType==M_ItemType.BombBox)
					items[i,j].GetComponent<ItemManager>().reSetBombPower();
			}
		}
		m_steps+=5;
		m_UIHeadManager.changeStep(m_steps);
		PlayOn();
		UpdateCollectionRate();
	}

	private void PlayOn()
	{
		isGameOver=false;
		M_GamePlay.Instance.gameoverWaitTime=0.5f;
		M_GamePlay.Instance.m_gameState=M_GameState.playing;
	}

	public IEnumerator addScore(int score,Vector2 pos,float delay)
	{
		if(delay>0)
			yield return new WaitForSeconds(delay);
		m_scoreInLevel+=score;
		if(m_UIHeadManager!=null)
			m_UIHeadManager.showScore(m_scoreInLevel);
		Transform show=PoolMaster.GetInstance().SpawnItem(PoolType.Score_Show,M_GamePlay.Instance.transform.position+(Vector3)pos,Quaternion.identity);
		if(show!=null)
			show.GetComponent<ScoreShowManager>().setScore(score);
	}
	#endregion

	#region 元件颜色
	public GameObject CertainItem(int index)
	{
		return m_Items[index];
	}

	public GameObject RandomItem()
	{
		int index=RandomItemIndex();
		// The collection rate weighs the goal colour that is furthest behind against the others.
		if(m_CollectionRate>1&&isMod_Collect&&m_UIHeadManager!=null)
		{
			int slot=m_UIHeadManager.FindLeakCollection(true);
			if(slot>0)
			{
				int leak=(int)m_Collections[slot-1]-1;
				float r=Random.Range(0f,m_colorCount-1+m_CollectionRate);
				if(leak<m_colorCount&&r>=m_colorCount-1)
					index=leak;
			}
		}
		return m_Items[index];
	}

	public int RandomItemIndex()
	{
		return M_Functions.RandomInt(m_colorCount);
	}

	/// <summary>
	/// Takes a stored value (colour index + 1) and gives another colour index (0-based).
	/// </summary>
	public int ChangeItemIndex(int index)
	{
		if(m_colorCount<2)
			return 0;
		int result=M_Functions.RandomInt(m_colorCount-1);
		if(result>=index-1)
			result++;
		return result;
	}

	/// <summary>
	/// Gives a stored value (colour index + 1) that is none of the stored values in excepts.
	/// </summary>
	public int ChangeItemIndex(ArrayList excepts)
	{
		ArrayList free=new ArrayList();
		for(int i=1;i<=m_colorCount;i++)
		{
			if(!excepts.Contains(i))
				free.Add(i);
		}
		if(free.Count==0)
			return RandomItemIndex()+1;
		return (int)free[M_Functions.RandomInt(free.Count)];
	}
	#endregion

	#region 收集目标
	public int checkCollectionColor(M_ItemColor color)
	{
		if(color==M_ItemColor.Color_Null)
			return 0;
		for(int i=0;i<3;i++)
		{
			if((int)m_Collections[i]==(int)color)
				return i+1;
		}
		return 0;
	}

	public void AddCollection(int index,int count)
	{
		m_UIHeadManager.addOwnCount(index,count);
	}

	public void CollectBless(int count)
	{
		if(isMod_CollegeSkill&&m_UIHeadManager!=null)
			m_UIHeadManager.AddCollegeCollection(count);
	}

	public void UpdateCollectPos()
	{
		if(m_hero!=null)
			m_hero.UpdatePos();
		else
			m_HeroCollectPos=m_CollegeCollectionPos;
	}

	public void StartEasyMode()
	{
		UpdateCollectionRate();
	}

	public void ResetRate()
	{
		isRateReset=true;
		m_CollectionRate=1;
	}

	/// <summary>
	/// The rate rises with each revive (M_Functions.CollectionRateChange_FailTime, one row per
	/// number of colour goals still open) and once more on the last step.
	/// </summary>
	private void UpdateCollectionRate()
	{
		if(isRateReset||m_UIHeadManager==null)
			return;
		int open=0;
		for(int i=0;i<3;i++)
		{
			if((int)m_Collections[i]>0&&(int)m_Collections[i]<8&&m_UIHeadManager.CollectRate(i+1)<1)
				open++;
		}
		if(open==0)
		{
			m_CollectionRate=1;
			return;
		}
		m_CollectionRate=M_Functions.CollectionRateChange_FailTime[open-1,Mathf.Min(ReviveTime,M_Functions.MaxReviveTime)];
		if(m_steps==1)
			m_CollectionRate*=M_Functions.CollectionRateChange_LastStep;
	}
	#endregion

	#region 结束
	public void EndLevel(string message,bool isWin)
	{
		Debug.Log(message);
		if(isLevelEnd)
			return;
		if(isWin)
		{
			isLevelEnd=true;
			isGameOver=false;
			// Play goes on until the board is still, then the remaining moves are harvested.
			M_GamePlay.Instance.isPrepareHarvest=true;
		}
		else
		{
			isGameOver=true;
		}
	}

	public void StartPrepareHarvest()
	{
		GameObject hero=(GameObject)Instantiate(m_HarvestHero,Vector2.zero,Quaternion.identity);
		m_harvestHero=hero.GetComponent<Hero_HarvestManager>();
		hero.GetComponent<SkeletonAnimation>().state.SetAnimation(0,"ruchang",false);
	}

	public void HarvestEnd()
	{
		m_harvestHero.HarvestEnd();
	}

	public void restartLevel()
	{
		startLevel(M_GameData.getMapLevel());
	}

	public void startLevel(int level)
	{
		M_GameData.setMapLevel(level);
		Application.LoadLevel("LevelSence");
	}
	#endregion

	#region 棋盘
	public void createEdgeAndShadow()
	{
		StartCoroutine(initBoardObjects());
		Transform board=M_GamePlay.Instance.transform;
		float unit=M_GamePlay.Instance.UnitScale;
		Vector2[] sides=new Vector2[]{Vector2.left,Vector2.right,Vector2.up,Vector2.down};
		for(int row=0;row<9;row++)
		{
			for(int col=0;col<9;col++)
			{
				if(map[row*9+col]==0)
					continue;
				// An edge goes on each side of a cell that borders no cell.
				for(int s=0;s<4;s++)
				{
					int x=col+(int)sides[s].x;
					int y=row+(int)sides[s].y;
					if(x>=0&&x<9&&y>=0&&y<9&&map[y*9+x]!=0)
						continue;
					GameObject edge=(GameObject)Instantiate(m_Edge,Vector3.zero,Quaternion.Euler(0,0,90*s));
					edge.transform.parent=board;
					edge.transform.localPosition=(new Vector2(col-4,row-4)+sides[s]*0.5f)*unit;
				}
			}
		}
	}

	public void PreLoadSpecialItem()
	{
		// One special piece enters with the opening board at the top of a random column that has
		// no piece of the map yet.
		if(m_specailItemInGame>0||SpecialNeeds[0]<=0)
			return;
		int start=M_Functions.RandomInt(9);
		for(int c=0;c<9;c++)
		{
			int col=(start+c)%9;
			int row=ColumnTopLine[col];
			int code=map[row*9+col];
			if(code!=1||M_GamePlay.Instance.ItemPool[col,row]!=null)
				continue;
			m_PreLoadItems.Add(new int[]{6,(int)m_Collections[0],col,row});
			SpecialNeeds[0]--;
			m_specailItemInGame++;
			return;
		}
	}

	private IEnumerator initBoardObjects()
	{
		yield return null;
		Transform board=M_GamePlay.Instance.transform;
		float unit=M_GamePlay.Instance.UnitScale;
		foreach(int[] v in m_KeyInfos)
		{
			Vector2 pos=new Vector2(v[1]/2f,v[2]/2f);
			GameObject key=(GameObject)Instantiate(m_GoldKey,Vector3.zero,Quaternion.Euler(0,0,v[3]));
			key.transform.parent=board;
			key.transform.localPosition=(pos-Vector2.one*4)*unit;
			key.GetComponent<GoldKeyManager>().setKeyPosition(v[0]==0,pos);
			m_GoldKeys.Add(key.GetComponent<GoldKeyManager>());
		}
		foreach(Vector2 pos in m_SunPoses)
		{
			GameObject sun=(GameObject)Instantiate(m_PendItem,Vector3.zero,Quaternion.identity);
			sun.transform.parent=board;
			sun.transform.localPosition=(pos+Vector2.one*0.5f-Vector2.one*4)*unit;
			sun.GetComponent<PendItemManager>().setItemPosition(pos);
			sun.GetComponent<SkeletonAnimation>().state.SetAnimation(0,"taiyang_ruchang",false);
			m_Suns.Add(sun.GetComponent<PendItemManager>());
		}
	}
	#endregion

	#region 金钥匙和太阳
	public void tryCollectGoldKeys()
	{
		for(int i=m_GoldKeys.Count-1;i>=0;i--)
		{
			if(((GoldKeyManager)m_GoldKeys[i]).CheckFree())
				m_GoldKeys.RemoveAt(i);
		}
		for(int i=m_Suns.Count-1;i>=0;i--)
		{
			if(((PendItemManager)m_Suns[i]).CheckFree())
			{
				m_Suns.RemoveAt(i);
				EndClouds();
			}
		}
	}

	private void EndClouds()
	{
		foreach(PendItemManager cloud in m_Clouds)
		{
			if(cloud!=null)
				cloud.EndAnimaiton(false);
		}
		m_Clouds.Clear();
	}

	/// <summary>
	/// The sun's "yun" event: a cloud covers each sun still hidden.
	/// </summary>
	public void StartPending()
	{
		foreach(PendItemManager sun in m_Suns)
		{
			GameObject cloud=(GameObject)Instantiate(m_PendItem,sun.transform.position,Quaternion.identity);
			cloud.transform.parent=sun.transform.parent;
			cloud.GetComponent<PendItemManager>().setCloud();
			m_Clouds.Add(cloud.GetComponent<PendItemManager>());
		}
	}

	/// <summary>
	/// The sun's "diban_ruchang" event: the 2x2 cells under each hidden sun freeze.
	/// </summary>
	public void PendingSpace()
	{
		foreach(Vector2 pos in m_SunPoses)
		{
			for(int dx=0;dx<2;dx++)
			{
				for(int dy=0;dy<2;dy++)
				{
					SquareManager square=floorPool[(int)pos.x+dx,(int)pos.y+dy];
					if(square.SquareState==M_SquareState.Normal)
						square.setState(M_SquareState.Frozen1);
				}
			}
		}
	}

	/// <summary>
	/// The found sun's "DL_yuanjian" event: it counts for the key goal.
	/// </summary>
	public void PendDropItem()
	{
		int index=m_Collections[1]==Collections.Key_B?2:1;
		AddCollection(index,1);
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CollectItem);
	}
	#endregion

	#region 圣诞礼物和魔法瓶
	public void AddPositiveCreate_SantaGift(StoneManager stone)
	{
		if(!m_SantaGifts.Contains(stone))
			m_SantaGifts.Add(stone);
	}

	/// <summary>
	/// The opening gift's "CX_yuanjian" event: a normal piece becomes a beam piece.
	/// </summary>
	public void PositiveCreate_SantaGift()
	{
		Vector2 pos=MarchManager.Instance.FindANormalItem(true);
		if(pos!=M_Functions.Pos_Unavailable)
			CollegeSkill_Create4March_C(pos);
	}

	/// <summary>
	/// At the start of a turn, full gifts open and bottles that were collected recolour their
	/// pieces. True while such an action runs; the board waits for it.
	/// </summary>
	public bool TryDoPC()
	{
		for(int i=0;i<m_SantaGifts.Count;i++)
		{
			StoneManager gift=(StoneManager)m_SantaGifts[i];
			if(gift!=null)
				gift.SantaGiftPCing();
		}
		m_SantaGifts.Clear();
		if(m_PCLists.Count==0)
			return false;
		ArrayList element=(ArrayList)m_PCLists[0];
		m_PCLists.RemoveAt(0);
		UpdateCollectPos();
		MoveEffectManager.Instance.tryPC((ArrayList)element[0],(int)element[1],m_HeroCollectPos);
		M_GamePlay.Instance.m_gameState=M_GameState.justWait;
		StartCoroutine(CheckAfter(1.2f));
		return true;
	}

	private IEnumerator CheckAfter(float time)
	{
		yield return new WaitForSeconds(time);
		M_GamePlay.Instance.waitTime=0;
		M_GamePlay.Instance.m_gameState=M_GameState.waitToCheck;
	}
	#endregion

	#region BOSS
	public void SetBossBloods()
	{
		BossBloodRest=BossBloods;
		IsBossDead=false;
		Transform parent=m_UIHeadManager.m_BossBloodsTransform;
		float X=(BossBloods-1)/2f*83f;
		for(int i=0;i<BossBloods;i++)
		{
			Transform pip=(Transform)Instantiate(m_BossBlood,Vector2.zero,Quaternion.identity);
			pip.parent=parent;
			pip.localPosition=new Vector2(-X+83*i,0);
			pip.GetComponent<BloodManager>().SetSkillBlood(i>=BossBloods-BossSkillBlood);
			m_BloodPips.Add(pip.GetComponent<BloodManager>());
		}
		UpdateBossShield();
	}

	public void HurtBoss()
	{
		if(BossBloodRest<=0)
			return;
		isHurtBoss=true;
		BossBloodRest--;
		((BloodManager)m_BloodPips[BossBloods-BossBloodRest-1]).damageIt();
		UpdateBossShield();
		if(m_bossManager==null)
			return;
		if(BossBloodRest>0)
		{
			m_bossManager.BeHurt();
		}
		else
		{
			m_bossManager.BeKilled((M_GameData.getMapLevel()+10)%20==0);
			StartCoroutine(WaitBossDead());
		}
	}

	private IEnumerator WaitBossDead()
	{
		while(!IsBossDead)
			yield return null;
		EndLevel("Level Complete!",true);
	}

	public void BossBlockHurt()
	{
		if(m_bossManager!=null)
			m_bossManager.BlockHurt();
	}

	/// <summary>
	/// Every third turn a wounded boss casts its skill, which heals one pip ("shifa" event).
	/// </summary>
	public bool IsStartBossSkill()
	{
		if(!isNewTurn||m_bossManager==null||BossBloodRest<=0)
			return false;
		isNewTurn=false;
		m_bossTurn++;
		if(m_bossTurn%3!=0||BossBloodRest>=BossBloods)
			return false;
		isBossSkillLaunch=true;
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Boss_Skill);
		m_bossManager.LaunchSkill();
		StartCoroutine(BossSkillEnd());
		return true;
	}

	private IEnumerator BossSkillEnd()
	{
		yield return new WaitForSeconds(2f);
		isBossSkillLaunch=false;
		if(M_GamePlay.Instance.m_gameState==M_GameState.justWait)
			M_GamePlay.Instance.m_gameState=M_GameState.playing;
	}

	public void LaunchBossSkill()
	{
		if(BossBloodRest<=0||BossBloodRest>=BossBloods)
			return;
		((BloodManager)m_BloodPips[BossBloods-BossBloodRest-1]).fillBlood();
		BossBloodRest++;
		UpdateBossShield();
	}

	/// <summary>
	/// In its last (skill) pips the boss shields its sides; only blasts on its body hurt it.
	/// </summary>
	private void UpdateBossShield()
	{
		isBossSheild=BossBloodRest>0&&BossBloodRest<=BossSkillBlood;
	}
	#endregion

	#region 学院技能
	public bool ExchangeCollegeSkill()
	{
		if(m_Skill_N==null||isCollegeSkillLaunching)
			return false;
		M_CollegeSkill temp=m_Skill;
		m_Skill=m_Skill_N;
		m_Skill_N=temp;
		m_UIHeadManager.SetCollegeSkill(m_Skill,m_Skill_N);
		return true;
	}

	public bool TryLaunchCollegeSkill()
	{
		if(!isMod_CollegeSkill||isCollegeSkillLaunching||m_UIHeadManager==null||M_GamePlay.Instance.isHarvest||!m_UIHeadManager.isSkillReady())
			return false;
		isCollegeSkillLaunching=true;
		StartCoroutine(LaunchCollegeSkill());
		return true;
	}

	private IEnumerator LaunchCollegeSkill()
	{
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.Skill_Launch);
		M_Functions.AniamtionAction actions=new M_Functions.AniamtionAction();
		Transform launch=PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect,m_CollegeCollectionPos,Quaternion.identity);
		if(launch!=null)
			launch.GetComponent<MultyExPlosionEffect>().setAnimation(actions.CollegeSkill_Launch);
		yield return new WaitForSeconds(0.5f);
		int n=m_Skill.PrivateParameter;
		switch((int)m_Skill.Index)
		{
		case 0:
			yield return StartCoroutine(MoveEffectManager.Instance.BlessItem(n));
			break;
		case 1:
			ChangeToGoalColor(n);
			break;
		case 4:
			RevealHidden();
			break;
		default:
			ArrayList targets=FindSkillTargets(m_Skill.Index,n);
			foreach(Vector2 pos in targets)
			{
				Transform shoot=PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect,CellWorldPos(pos),Quaternion.identity);
				if(shoot!=null)
					shoot.GetComponent<MultyExPlosionEffect>().setAnimation(actions.CollegeSkill_ShootItem,pos,m_Skill.Index);
				yield return new WaitForSeconds(0.1f);
			}
			break;
		}
		yield return new WaitForSeconds(1f);
		// Spending the charge ends the launch (UIHeadManager.AddCollegeCollection).
		m_UIHeadManager.LaunchSkill();
		M_GamePlay.Instance.waitTime=0;
		M_GamePlay.Instance.m_gameState=M_GameState.waitToCheck;
	}

	private Vector3 CellWorldPos(Vector2 pos)
	{
		return M_GamePlay.Instance.transform.position+(Vector3)((pos-Vector2.one*4)*M_GamePlay.Instance.UnitScale);
	}

	/// <summary>
	/// Cells the skill can act on, at random, at most n.
	/// </summary>
	private ArrayList FindSkillTargets(M_CollegeSkillIndex index,int n)
	{
		ArrayList found=new ArrayList();
		GameObject[,] items=M_GamePlay.Instance.ItemPool;
		for(int x=0;x<9;x++)
		{
			for(int y=0;y<9;y++)
			{
				M_SquareState state=floorPool[x,y].SquareState;
				ItemManager item=items[x,y]!=null?items[x,y].GetComponent<ItemManager>():null;
				bool isTarget=false;
				switch(index)
				{
				case M_CollegeSkillIndex.Skill_2_CreateSquareMarch:
				case M_CollegeSkillIndex.Skill_3_CreateFourMarch_C:
					isTarget=item!=null&&item.ItemType==M_ItemType.Normal&&(int)item.m_Color>0&&(int)item.m_Color<8&&floorPool[x,y].CanMove;
					break;
				case M_CollegeSkillIndex.Skill_5_CleanIce:
					isTarget=floorPool[x,y].isFrozen;
					break;
				case M_CollegeSkillIndex.Skill_6_CleanBlock:
					isTarget=state==M_SquareState.Block1||state==M_SquareState.Block2||state==M_SquareState.Block3;
					break;
				case M_CollegeSkillIndex.Skill_7_CleanBook:
					isTarget=(state==M_SquareState.Book1||state==M_SquareState.Book2||state==M_SquareState.Book3)&&item!=null;
					break;
				case M_CollegeSkillIndex.Skill_8_CleanSantaGift:
					isTarget=state==M_SquareState.SantaGift&&item!=null;
					break;
				case M_CollegeSkillIndex.Skill_9_CleanLock:
					isTarget=state==M_SquareState.Lock1||state==M_SquareState.Lock2||state==M_SquareState.Lock3;
					break;
				case M_CollegeSkillIndex.Skill_10_CleanScorchedPlace:
					isTarget=state==M_SquareState.ScorchedPlace;
					break;
				case M_CollegeSkillIndex.Skill_11_BreakDragonEgg:
					isTarget=item!=null&&item.ItemType==M_ItemType.Dragon&&item.m_Color!=M_ItemColor.Color_Dragon3;
					break;
				}
				if(isTarget)
					found.Add(new Vector2(x,y));
			}
		}
		ArrayList result=new ArrayList();
		while(result.Count<n&&found.Count>0)
		{
			int k=M_Functions.RandomInt(found.Count);
			result.Add(found[k]);
			found.RemoveAt(k);
		}
		return result;
	}

	/// <summary>
	/// Skill 1: n pieces of other colours turn into the goal colour that is furthest behind.
	/// </summary>
	private void ChangeToGoalColor(int n)
	{
		int slot=m_UIHeadManager.FindLeakCollection(true);
		if(slot<1)
			return;
		M_ItemColor color=(M_ItemColor)m_Collections[slot-1];
		ArrayList poses=new ArrayList();
		for(int i=0;i<n;i++)
		{
			Vector2 pos=MarchManager.Instance.FindANormalItem(true);
			if(pos==M_Functions.Pos_Unavailable||poses.Contains(pos)||M_GamePlay.Instance.ItemPool[(int)pos.x,(int)pos.y].GetComponent<ItemManager>().m_Color==color)
				continue;
			poses.Add(pos);
		}
		if(poses.Count>0)
			MoveEffectManager.Instance.tryPC(poses,(int)color,m_CollegeCollectionPos);
	}

	/// <summary>
	/// Skill 4: a hidden key shows, and the clouds leave the hidden suns.
	/// </summary>
	private void RevealHidden()
	{
		M_Functions.AniamtionAction actions=new M_Functions.AniamtionAction();
		if(m_KeyPoses.Count>0)
		{
			Vector2 pos=m_KeyPoses[0];
			m_KeyPoses.RemoveAt(0);
			m_KeyVisablePoses.Add(pos);
			Transform effect=PoolMaster.GetInstance().SpawnItem(PoolType.MultyExplosionEffect,CellWorldPos(pos),Quaternion.identity);
			if(effect!=null)
				effect.GetComponent<MultyExPlosionEffect>().setAnimation(actions.CollegeSkill_FindKey);
		}
		EndClouds();
	}

	private ItemManager ItemAt(Vector2 pos)
	{
		GameObject item=M_GamePlay.Instance.ItemPool[Mathf.RoundToInt(pos.x),Mathf.RoundToInt(pos.y)];
		return item!=null?item.GetComponent<ItemManager>():null;
	}

	public void CollegeSkill_CreateSquareMarch(Vector2 pos)
	{
		ItemManager item=ItemAt(pos);
		if(item==null||item.ItemType!=M_ItemType.Normal)
			return;
		M_ItemColor color=item.m_Color;
		Destroy(item.gameObject);
		GameObject bat=M_GamePlay.Instance.CreateSquareItem(pos,color);
		bat.transform.parent=M_GamePlay.Instance.transform;
		M_Functions.SetItemLayer(bat,Mathf.RoundToInt(pos.y));
	}

	public void CollegeSkill_Create4March_C(Vector2 pos)
	{
		ItemManager item=ItemAt(pos);
		if(item==null||item.ItemType!=M_ItemType.Normal||(int)item.m_Color<1||(int)item.m_Color>7)
			return;
		M_GamePlay gamePlay=M_GamePlay.Instance;
		GameObject newItem=(GameObject)Instantiate(CertainItem((int)item.m_Color-1),item.transform.localPosition,Quaternion.identity);
		newItem.transform.parent=gamePlay.transform;
		newItem.transform.localPosition=item.transform.localPosition;
		newItem.GetComponent<ItemManager>().ItemType=M_ItemType.FourMarch_Column;
		GameObject effect=(GameObject)Instantiate(gamePlay.m_MultyEffect,Vector2.zero,Quaternion.identity);
		effect.GetComponent<SkeletonAnimation>().state.SetAnimation(1,new M_Functions.AniamtionAction().xunhuan_lie,true);
		effect.transform.parent=newItem.transform;
		effect.transform.localPosition=Vector2.zero;
		gamePlay.ItemPool[Mathf.RoundToInt(pos.x),Mathf.RoundToInt(pos.y)]=newItem;
		Destroy(item.gameObject);
	}

	public void CollegeSkill_CleanIce(Vector2 pos)
	{
		MoveEffectManager.Instance.checkSquare(pos);
	}

	public void CollegeSkill_CleanBlock(Vector2 pos)
	{
		CleanBlockAt(pos);
	}

	public void CollegeSkill_CleanBook(Vector2 pos)
	{
		CleanBlockAt(pos);
	}

	public void CollegeSkill_CleanSantaGift(Vector2 pos)
	{
		CleanBlockAt(pos);
	}

	/// <summary>
	/// One layer off the block, book or gift on this cell only (a type above 6 does not spread).
	/// </summary>
	private void CleanBlockAt(Vector2 pos)
	{
		ArrayList pair=new ArrayList();
		pair.Add(pos);
		pair.Add((int)M_ItemType.Stone);
		ArrayList pairs=new ArrayList();
		pairs.Add(pair);
		MoveEffectManager.Instance.checkCleanBlock(pairs);
	}

	public void CollegeSkill_CleanLock(Vector2 pos)
	{
		MoveEffectManager.Instance.tryCleanLock(pos);
	}

	public void CollegeSkill_CleanScorchedPlace(Vector2 pos)
	{
		SquareManager square=floorPool[Mathf.RoundToInt(pos.x),Mathf.RoundToInt(pos.y)];
		if(square.SquareState!=M_SquareState.ScorchedPlace)
			return;
		square.setState(M_SquareState.Normal);
		Transform effect=PoolMaster.GetInstance().SpawnItem(PoolType.IceBreak,CellWorldPos(pos),Quaternion.identity);
		if(effect!=null)
			effect.GetComponent<SkeletonAnimation>().state.SetAnimation(1,"siwang_bing1",false);
		LevelSounds.Instance.PlayAudio(M_Functions.M_AudioName.CleanIce);
	}

	public void CollegeSkill_HatchDragonEgg(Vector2 pos)
	{
		ItemManager item=ItemAt(pos);
		if(item!=null&&item.ItemType==M_ItemType.Dragon)
			item.DragonLevelUp();
	}
	#endregion

	#region 引导
	public void StartGuide()
	{
		if(m_guideIndex>=m_Guides.Count)
			return;
		M_GuideInfo info=(M_GuideInfo)m_Guides[m_guideIndex];
		isGuiding=true;
		float unit=M_GamePlay.Instance.UnitScale;
		Vector2 center=(info.WindowPos-Vector2.one*4)*unit;
		Vector2 half=info.WindowScale*unit/2;
		ActivePosMin_Guide=center-half;
		ActivePosMax_Guide=center+half;
		GameObject canvas=(GameObject)Instantiate(m_GuideCanvas,Vector2.zero,Quaternion.identity);
		m_guideCanvasManager=canvas.GetComponent<GuideCanvasManager>();
		m_guideCanvasManager.InitGuideCanvas(info);
	}

	public void GuideOver()
	{
		if(!isGuiding)
			return;
		isGuiding=false;
		isSwapToStopGuide=false;
		if(m_guideCanvasManager!=null)
			m_guideCanvasManager.EndGuide();
		m_guideCanvasManager=null;
		m_guideIndex++;
		// The next step of the guide opens at once.
		StartGuide();
	}

	public bool CheckGuidePos(Vector2 pos)
	{
		return pos.x>=ActivePosMin_Guide.x&&pos.x<=ActivePosMax_Guide.x&&pos.y>=ActivePosMin_Guide.y&&pos.y<=ActivePosMax_Guide.y;
	}
	#endregion
}
