using UnityEngine;
using System;
using DG.Tweening;


/// <summary>
/// Default skill: collect 10 Item_Bless to trigger it.
/// </summary>
public class M_CollegeSkill
{
	public M_CollegeSkillIndex Index;
	public Collections Collections=Collections.Item_Bless;
	public int NeedCount=10;
	public int PrivateParameter=1;
}

public class M_MapUnlockHelperInfo
{
	public bool isGetHelp;
	public bool isBought;
	public string HelperFBID;
	public string HelperName;
}

public class M_GuideInfo
{
	public Vector2 WindowPos=new Vector2(7.5f,11.5f);
	public Vector2 WindowScale=new Vector2(3,3.6f);

	public int HeroPos;
	public string GuideText=string.Empty;

	public Vector2 FingerStartPos=new Vector2(7.5f,11);
	public Vector2 FingerStopPos=new Vector2(7.5f,11);

	/// <summary>
	/// FingerMod and EndMod are plain int codes; the values listed beside them are the only ones
	/// described.
	/// </summary>
	public int FingerMod=0;//0- NoFinger,1- FingerTap , 2- FingerMove ,3-FingerFall
	public int EndMod=0;//0-NomalButton ,1- Traget  2- StarButton , 3- MySpecialSkill , 4- StartMySpecialSkill

}

// The level map stores these values as its cell codes: 0 is no cell, 14 a cell that never holds a
// piece, 15 a pumpkin and 28 a magic bottle placed on a Normal cell.
public enum M_SquareState
{
	Normal=1,
	Block1=2,
	Block2=3,
	Block3=4,
	Frozen1=5,
	Frozen2=6,
	Frozen3=7,
	Frozen4=8,
	Boss=11,
	BossBlock=12,
	Lock1=16,
	Lock2=17,
	Lock3=18,
	Book1=22,
	Book2=23,
	Book3=24,
	SantaGift=26,
	BombBox=27,
	MagicGrass=29,
	ScorchedPlace=51
}

// Values up to 5 are the pieces a match makes; the preload kinds of the level file use the same codes.
public enum M_ItemType
{
	Normal=0,
	CrossMarch=1,
	SquareMarch=2,
	FourMarch_Row=3,
	FourMarch_Column=4,
	FiveMarch=5,
	Specail=6,
	Stone=7,
	BombBox=8,
	Book=9,
	SantaGift=10,
	Boss=11,
	Dragon=13
}

// Colours 1..7 are the item prefabs' index + 1 and share their values with Collections; a magic
// bottle is 100 + its colour.
public enum M_ItemColor
{
	Color_Null=0,
	Color_B=1,
	Color_G=2,
	Color_O=3,
	Color_R=4,
	Color_V=5,
	Color_Y=6,
	Color_Bless=7,
	Color_specail=8,
	Color_specail_Pos1=9,
	Color_specail_Pos2=10,
	Color_specail_Pos3=11,
	Color_specail_Scoreched=12,
	Color_Dragon1=13,
	Color_Dragon2=14,
	Color_Dragon3=15
}

// A goal type of the level file (CIN lines); 0 is no goal. Item_X equals M_ItemColor.Color_X.
public enum Collections
{
	Item_B=1,
	Item_G=2,
	Item_O=3,
	Item_R=4,
	Item_V=5,
	Item_Y=6,
	Item_Bless=7,
	Specail_B=8,
	Specail_P=9,
	Book=10,
	Key_B=11,
	Key_S=12
}

// Special collect goals: the same values as their Collections goal type.
public enum M_SpecialAnim
{
	Box=8,
	Pumpking=9,
	PCItem_B=13,
	PCItem_G=14,
	PCItem_O=15,
	PCItem_R=16,
	PCItem_V=17,
	PCItem_Y=18
}

public enum M_Tool_Type
{
	Hammer,
	ExchangeItems,
	FlyBroom,
	ResetAllItems,
	MagicCap
}

public enum M_GameState
{
	start,
	waitToCheck,
	checkAndChange,
	waitToCreateNew,
	justWait,
	waitToPlay,
	waitToFiveMarchExplosion,
	playing,
	harvest,
	gameOver,
	levelComplete,
	useTools,
	waitToolLaunch,
	waitToReset
}

// Ads_Pack_Level_N is compared as a level number, so its value is N.
public enum M_VungleAds
{
	Ads_Null=0,
	Ads_AddGolds=1,
	Ads_AddHeart=2,
	Ads_AddSteps=3,
	Ads_AdsRevive=4,
	Ads_DoubleReward=5,
	Ads_Pack_Level_6=6,
	Ads_Pack_Level_13=13,
	Ads_Pack_Level_21=21,
	Ads_Pack_Level_29=29,
	Ads_Pack_Level_35=35,
	Ads_Pack_Level_49=49,
	Ads_Pack_Level_69=69,
	Ads_Pack_Level_89=89,
	Ads_Pack_Level_109=109
}

// Each name is a prefab Resources/Effects/<name>.
public enum PoolType
{
	None=0,
	ItemDeadEffect=1,
	MultyExplosionEffect=2,
	Score_Show=3,
	IceBreak=4
}

public enum M_LevelState
{
	BOSS_N,
	BOSS_P,
	NORMAL_N,
	NORMAL_P
}

public enum M_LoadingSence
{
	LoadingFromMap,
	LoadingFromVictory,
	LoadingFromFail,
	LoadingTitle,
	LoadingNextMap,
	LoadingExMap,
	LoadingExitLevel,
	LoadingChallenge
}

public enum M_ItemAnimState
{
	stay,
	click,
	exchange,
	wave,
	dead
}

// In the order of Aux_UnityAndroid.products_Ids.
public enum M_PurchaseID
{
	Gold_100=0,
	Gold_550=1,
	Gold_1200=2,
	Gold_2560=3,
	Gold_6800=4,
	Pack_SpecialOffer=5,
	Pack_1=6,
	Pack_2=7,
	Pack_3=8,
	Pack_4=9,
	Pack_5=10,
	NoAds=11
}

// The level file's CS index, also the index of the skill icons.
public enum M_CollegeSkillIndex
{
	Xiaomi=0,
	Skill_2_CreateSquareMarch=2,
	Skill_3_CreateFourMarch_C=3,
	Skill_5_CleanIce=5,
	Skill_6_CleanBlock=6,
	Skill_7_CleanBook=7,
	Skill_8_CleanSantaGift=8,
	Skill_9_CleanLock=9,
	Skill_10_CleanScorchedPlace=10,
	Skill_11_BreakDragonEgg=11
}

// The turntable's slot index, also the index of its reward sprites.
public enum M_RewardType
{
	Hammer=0,
	Brush=1,
	Paint=2,
	Gold25=3,
	t_Hammer=4,
	t_Shuffle=5,
	t_FlyingBroom=6,
	t_MagicWand=7,
	t_MagicCap=8,
	Gold=9
}

// The 1-based pre-item index of M_GameData.
public enum M_PreItem_Type
{
	Add_Hammer=1,
	Add_Brush=2,
	Add_Paint=3,
	Add_Gold=4
}

public enum M_MusicIndex_Level
{
	BackGround,
	Bonus
}

public enum M_MusicIndex_Map
{
	BackGround
}

// The 0-based map index.
public enum M_FightMaps
{
	LuxPelneNex,
	SchoolCeremony,
	ChristmasParty,
	FinalMagicQuiz,
	ForbiddenForest,
	PrankToyShop
}

public enum AdsCDType
{
	Ads_AddGold,
	Ads_AddHeart
}

public enum M_ItemCreateSort
{
}

// In the order of M_Functions.CollegeName.
public enum M_CollegeName
{
	Hepathet,
	Duggly,
	Kilysicy
}
