/*
 * Keeps game-wide settings and many lookup strings as mostly static fields: key names, analytics
 * event names, animation clip names, store product ids, sound names and screen texts. It also
 * holds a few plain data classes and static helper methods. The strings and data classes are only
 * stored here. The helpers write no fields and none calls another; they cover time stamps and
 * seconds to the next local noon, map numbers from level numbers, random integers, comma grouping,
 * item depth, a text-to-number code and its reverse, grid distance, bool/int conversion and an
 * hh:mm:ss clock. Only getDClevelID reads outside state, from M_GameData.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class M_Functions : MonoBehaviour
{
	//Version Contorl
	public static bool IsPCMod=false;//true is development , false is release.
	public static bool IsTestMod=false;
	/// <summary>
	/// By GetMapIndexFromLevel, level 70 is the last level of map 4, which holds levels 51 to 70.
	/// </summary>
	public static int MaxLevel=70;
	public static int MaxMapIndex = 3;

	//For Feedback
	public static int PlayTimes = 0;
	public static int targetFrameRate=40;

	public static int adVideoMax=5;//You can only watch 5 times an ads-video in a map.
	public static int adsVideoAwardDelay=5;
	public static int SpecialOfferLevel=19;

	//Release with ourselves video Ads
	public static bool isAdsSelfShow=false;
	/// <summary>
	/// 3600 × 4 = 14,400 seconds, which is four hours.
	/// </summary>
	public static int AdsCDTimeInSeconds=3600*4;

	//Level CollectionRate.
	public static float[,] CollectionRateChange_FailTime= { { 1.0f, 1.15f, 1.2f, 1.25f, 1.3f, 1.35f }, 
		 													{ 1.0f, 1.10f, 1.15f, 1.20f, 1.25f, 1.25f }, 
		 													{1.0f, 1.10f, 1.13f, 1.16f, 1.20f, 1.25f }};
	/// <summary>
	/// The table above has three rows of six factors. Each row starts at 1.0 and never decreases
	/// along the row, and its largest factor is 1.35, below this 1.4.
	/// </summary>
	public static float CollectionRateChange_LastStep = 1.4f;



	//Init Setting
	public static Vector2 Pos_Unavailable = new Vector2 (0, 1000);

	//Diretor Mod
	public static bool IsScreenshotMod=false;

	//Animation name
	public class AniamtionAction
	{
		/// <summary>
		/// These are instance fields, unlike the static strings around them, so reading them needs
		/// an AniamtionAction object.
		/// </summary>
		public string baozha_5 = "5_baozha";
		public string xunhuan_5 = "5_xunhuan";
		public string baozha_xunhuan_5 = "5_baozha_xunhuan";
		public string putong_xunhuan_5 = "5_putong_xunhuan";
		public string lighting_5 = "5_shandian";

		public string baozha_L = "L_baozha";
		public string xunhuan_L = "L_xunhuan";

		public string baozha_lie = "lie_baozha";
		public string xunhuan_lie = "lie_xunhuan";

		public string bless = "zhufu_ruchang";

		public string harvestLightning="jiesuan_shandian";

		public string Effect_CornerCreate="jiaobiao_guangxiao";

		//Boss Actions
		public string Boss_AddBlood="BOSS_JX";
		public string Boss_LossBlood="BOSS_KX";

		//CollegeSkill
		public string CollegeSkill_ButtonClick="JN_DJ";
		public string CollegeSkill_Launch="JN_JC";
		public string CollegeSkill_ShootItem="JN_TH";
		public string CollegeSkill_FindKey="JN_YS";


		public string progressBarBubble="JDT_PP";
	}

	//Count Event
		public static string Event_Count_PreStartLevel="PreStartLevel";
		public static string Event_Count_StartALevel="StartALevel";

		public static string Event_Count_PlayGameAfterAdsSelf="PlayGameAfterAdsSelf";
		public static string Event_Count_QuitGameAfterAdsSelf="QuitGameAfterAdsSelf";

		public static string Event_Count_ShowAdsSelf="ShowAdsSelf";

		public static string Event_Count_ClickLevelPack="ClickLevelPack";

	//Tools	
		public static string Event_Count_Tool_ExchangeItems="Tool_ExchangeItems";
		public static string Event_Count_Tool_FlyBroom="Tool_FlyBroom";
		public static string Event_Count_Tool_Hammer="Tool_Hammer";
		public static string Event_Count_Tool_MagicCap="Tool_MagicCap";
		public static string Event_Count_Tool_ResetAllItems="Tool_ResetAllItems";

	//Ads
		public static string Event_Count_Ads_Inlevel="Ads_Inlevel";
		public static string Event_Count_Ads_InLevel_Show="Ads_InLevel_Show";

	//In House Promote
		public static string Event_Count_Fabulous_Click="Fabulous_Click";
		public static string Event_Count_Fabulous_Show="Fabulous_Show";

	//Revive
		public static string Event_Count_OutOfHeart="OutOfHeart";
		public static string Event_Count_PageRevive_Show="RevivePage_Show";
		public static string Event_Count_Revive_Gold="Revive_Gold";
		public static string Event_Count_Revive_Ads="Revive_Ads";

	//Save Value
	//最近玩的关卡  MapIndex =1  , LastLevel= 3
	public static string LastLevel="March3_LastLevel";
	public static string TimeStamp="March3_TimeStamp";
	public static string HeartLeft="March3_HeartLeft";
	public static string HeartUse="March3_HeartUse";

	public static string Level="March3_Level";
	public static string LevelScore="March3_Score_Level";
	public static string Timer= "March3_Timer";

	/// <summary>
	/// Unlike most key strings here, this one, PreLevelInMap and FirstUnlockCollege carry no
	/// March3_ prefix.
	/// </summary>
	public static string MapLevel= "MapLevel";

	//音频设置
	public static string IsMusicOpen="March3_IsMusicOpen";
	public static string IsAudioOpen="March3_IsAudioOpen";

	//Load New Scene
	public static string IsTrunNextLevel="March3_IsTrunNextLevel";
	public static string IsOpenNewLevel="March3_IsOpenNewLevel";//是否解锁了新的关卡

	public static string MapIndex="March3_MapIndex";//解锁 的 MapIndex
	public static string PreLevelInMap="PreLevelInMap";//该场景的MapIndex下的解锁关卡

	//on Level record
	public static string LevelState="March3_LevelState";

	//Gold num
	public static string PlayerGold="March3_PlayerGold";


	//大学登陆状态
	public static string IsCollegeUnlock="March3_IsCollegeUnlcok";
	public static string FirstUnlockCollege="FirstUnlockCollege";

	public static string IsCollegeOpen="March3_IsCollegeOpen";
	public static string IsCollegeActive="March3_IsCollegeActive";

	public static string ChallengeRound="March3_ChallengeRound";
	
	public static string FBID="March3_FBID";
	public static string UserName="March3_UserName";
	public static string UserMail="March3_UserMail";
	
	public static string UserCollege="March3_UserCollege";
	public static string DefaultUserName="Name?";


	//Winner info
	public static string WinnerName="March3_WinnerName";
	public static string WinnerScore="March3_WinnerScore";
	public static string WinnerTime="March3_WinnerTime";
	public static string WinnerFBID="March3_WinnerFBID";
	public static string WinnerCollege="March3_WinnerCollege";
	public static string WinnerImg="March3_WinnerImg";

	public static int MaxReviveTime=5;

	//Special Offer List
	//***************Score***************
	//Level Pack
	public static Vector2 Pack_Level_6=new Vector2 (370f,-605f);
	public static Vector2 Pack_Level_13=new Vector2 (-185f,-678f);
	public static Vector2 Pack_Level_21=new Vector2 (-17f,109f);
	public static Vector2 Pack_Level_29=new Vector2 (1264f,-675f);
	public static Vector2 Pack_Level_35=new Vector2 (-574f,-296f);
	public static Vector2 Pack_Level_49=new Vector2 (1434f,-310f);
	public static Vector2 Pack_Level_69=new Vector2 (1099f,-683f);
	public static Vector2 Pack_Level_89=new Vector2 (-871f,-49f);
	public static Vector2 Pack_Level_109=new Vector2 (1410f,-177);



	public static string Tools_UnclockNum="March3_Tools_UnclockNum";
	public static string Tools_Count="March3_Tools_Count";


	/// <summary>
	/// By GetMapIndexFromLevel, level 11 is the first level of map 2, since (11+9)/20+1 = 2.
	/// </summary>
	public static int CollegeUnlockLevel=11;

	/// <summary>
	/// M_CollegeName lists the same three names in this order, so (int)M_CollegeName.Duggly is 1
	/// and picks "Duggly".
	/// </summary>
	public static string[] CollegeName={"Hepathet","Duggly","Kilysicy"};

	
	public static string DragonEggs = "Dragon Eggs";
	public static string PosionMixingLesson = "Posion Mixing Lesson";
	public static string LuxPelneNex = "Lux PelneNex";
	public static string SchoolCeremony = "School Ceremony";
	public static string ChristmasParty = "Christmas Party";
	public static string ForbiddenForest = "Forbidden Forest";
	public static string PrankToyShop = "Prank Toy Shop";
	public static string FinalMagicQuiz = "Final Magic Quiz";

	public static string LockMap="March3_LockMap";
	public static string HelperInLevel="March3_HelperInLevel";

	//IAP
		//Gold  100/550/1,200/2,650/6,800
		public static string Gold_100 = "c100";
		public static string Gold_500 = "c550";
		public static string Gold_1200 = "c1200";
		public static string Gold_2560 = "c2650";
		public static string Gold_6800 = "c6800";

		//Packs
		public static string Pack_SpecialOffer = "pack001";
		public static string Pack_5 = "packa";
		public static string Pack_10 = "packb";
		public static string Pack_15 = "packc";
		public static string Pack_25 = "packd";
		public static string Pack_50 = "packe";
		public static string NoAds="noads";

		//IAB
		public static string IAB_HeartSpeed = "heartspeed";
		public static string IAB_HeartFree2Hour = "heart2hour";
		public static string IAB_HeartFree1Week = "heart1week";
		public static string IAB_ChangeCamp = "changecamp";







	//**************Animation*************//

	//GamePlay UI	
		public static string Star_Shining_in="shengli_tanchuang_ruchang";
		public static string Star_Shining_loop="shengli_tanchuang_xunhuan";

		public static string Star_Shining_in_map="XX_RC";
		public static string Star_Shining_loop_map="XX_XH";


		public static string Level_BOSS_N_in = "bossGQ_W_ruchang";
		public static string Level_BOSS_N_loop = "bossGQ_W_xunhuan";
		public static string Level_BOSS_N_out = "bossGQ_W_tuichang";

		public static string Level_BOSS_P_in = "bossGQ_ruchang";
		public static string Level_BOSS_P_loop = "bossGQ_xunhuan";
		public static string Level_BOSS_P_out = "bossGQ_tuichang";

		public static string Level_BOSS_unlock="bossGQ_jiesuo";


		public static string Level_Normal_N_loop = "putongGQ_xunhuan";
		public static string Level_Normal_N_out = "putongGQ_tuichang";

		public static string Level_Normal_P_in = "putongGQ_ruchang";
		public static string Level_Normal_P_loop = "putongGQ_xunhuan";
		public static string Level_Normal_P_out = "putongGQ_tuichang";

		public static string Level_Normal_unlock="putongGQ_jiesuo";

		public static string Level_Player_loop = "kapian_xunhuan";
		public static string Level_Player_move = "kapian_yidong";

	//Tools
		//Mirror
		public static string Tool_Mirror_Launch_Top="jingzi_shifa1";
		public static string Tool_Mirror_Launch_Middle="jingzi_shifa2";
		public static string Tool_Mirror_Launch_Bottom="jingzi_shifa3";
		public static string Tool_Mirror_Supply="jingzi_lan_JS";
		public static string Tool_Mirror_Loop_Active="jingzi_huang_XZ_XH";
		public static string Tool_Mirror_Loop_Normal="jingzi_huang_XH";
		public static string Tool_Mirror_Loop_Empty="jingzi_lan_XH";

		//Hand
		public static string Tool_Hand_Launch_In="shou_RC";
		public static string Tool_Hand_Launch_Loop="shou_XH";
		public static string Tool_Hand_Move_In="shou_Z_RC";
		public static string Tool_Hand_Move_Loop="shou_Z_XH";
		public static string Tool_Hand_Move_Out="shou_Z_TC";
		public static string Tool_Hand_Supply="shou_lan_JS";
		public static string Tool_Hand_Loop_Active="shou_huang_XZ_XH";
		public static string Tool_Hand_Loop_Normal="shou_huang_XH";
		public static string Tool_Hand_Loop_Empty="shou_lan_XH";

		//FlyBroom
		public static string Tool_FlyBroom_Launch="shaoba_shifa";
		public static string Tool_FlyBroom_Supply="shaoba_lan_JS";
		public static string Tool_FlyBroom_Loop_Active="shaoba_huang_XZ_XH";
		public static string Tool_FlyBroom_Loop_Normal="shaoba_huang_XH";
		public static string Tool_FlyBroom_Loop_Empty="shaoba_lan_XH";

		//Magic Cap
		public static string Tool_MagicCap_Launch_In="maozi_shifa_RC";
		public static string Tool_MagicCap_Launch_Out="maozi_shifa_TC";
		public static string Tool_MagicCap_Launch_Loop="maozi_shifa_XH";
		public static string Tool_MagicCap_Supply="maozi_lan_JS";
		public static string Tool_MagicCap_Loop_Active="maozi_huang_XZ_XH";
		public static string Tool_MagicCap_Loop_Normal="maozi_huang_XH";
		public static string Tool_MagicCap_Loop_Empty="maozi_lan_XH";

		//Hammer
		public static string Tool_Hammer_Launch="chuizi_shifa";
		public static string Tool_Hammer_Supply="chuizi_lan_JS";
		public static string Tool_Hammer_Loop_Active="chuizi_huang_XZ_XH";
		public static string Tool_Hammer_Loop_Normal="chuizi_huang_XH";
		public static string Tool_Hammer_Loop_Empty="chuizi_lan_XH";

		//Facebook RPC types.
		public static string AskForLive="AskForLive";
		public static string ReciveLive="ReciveLive";

		public static string AskForLevel="AskForLevel";
		public static string ReciveLevel="ReciveLevel";

		public static string MessageCount="March3_MessageCount";


		//Message
		public static string Success="SUCCESS";

		public static string Text_ConnectFacebook="Connect to Facebook to play with friends";

		public static string Text_UnlockCollege="Pass Level 10 to Unlock College";
		public static string Text_ConnectFacebookToJoinCollege="Connect to Facebook to join college";
		//===Special===//
		public static string Text_JoinCollege=string.Empty;

		public static string Text_Challenge="Challenge him/her by a higher score";

		//Sepecial skill
		public static string Text_Guide_CollegeSkill1="Challenge him/her by a higher score";
		public static string Text_Guide_CollegeSkill2="Challenge him/her by a higher score";

		public static string GuideType_Level="Guide_Level";


	//********************Ads********************
	public static string Ads_LevelFailed="YOUR_AD_UNIT_ID_LEVEL_FAILED";
	public static string Ads_LevelSuccess="YOUR_AD_UNIT_ID_LEVEL_SUCCESS";

	public static string Ads_ToolsReward="YOUR_AD_UNIT_ID_TOOLS_REWARD";
	public static string Ads_PlayGame="YOUR_AD_UNIT_ID_PLAY_GAME";
	public static string Ads_Challenge="YOUR_AD_UNIT_ID_CHALLENGE";

	public static string Ads_QuitGame="YOUR_AD_UNIT_ID_QUIT_GAME";

	
	//********************Level Guide********************

	public static string Loading_GuideText_0 = "Bless 5 target runes more quantities randomly";
	public static string Loading_GuideText_1 = "Change 3 other runes to target runes";

	public static string Loading_GuideText_2 = "Change a normal rune to a bat";
	public static string Loading_GuideText_3 = "Change a normal rune to a beam rune";
	public static string Loading_GuideText_4 = "Hint the hidden sun location";

	public static string Loading_GuideText_5 = "Break 3 ices";
	public static string Loading_GuideText_6 = "Break 2 rocks";

	public static string Loading_GuideText_7 = "Hit 2 books";
	public static string Loading_GuideText_8 = "Hit 2 Chrismas Gifts";

	public static string Loading_GuideText_9 = "Untie two runes";

	public static string Loading_GuideText_10 ="Clear 3 scorched earth";
	public static string Loading_GuideText_11 = "Crack 2 eggs randomly";


	public static string Loading_GuideText_default = "Bats Aim at the Target Directly";




	/// <summary>
	/// These are numbered like the guide texts above, and entries 4, 5 and 10 hold the same string.
	/// </summary>
	public static string Loading_Skin_0 = "jia";
	public static string Loading_Skin_1 = "yuanjian";


	public static string Loading_Skin_2 = "bianfu";
	public static string Loading_Skin_3 = "shu";//shu

	public static string Loading_Skin_4 = "bing";
	public static string Loading_Skin_5 = "bing";
	
	public static string Loading_Skin_6 = "shitou";
	public static string Loading_Skin_7 = "gunzi";

	public static string Loading_Skin_8 = "hezi";
	public static string Loading_Skin_9 = "shengzi";

	public static string Loading_Skin_10 = "bing";
	public static string Loading_Skin_11 = "dan";

	public static string Loading_Skin_default = "bianfu2";

	public static int RandomLoading = 100;
	
	#region ===================== Ads and IAP ==================
	/// <summary>
	/// Add, Purchase, Gift
	/// </summary>
	public static string DCCoin_Add_Purchase="Purchase";
	/// <summary>
	/// Gold 100 Rune_Gold_100
	/// </summary>
	public static string DCEventID_PushButton_Gold100="PushButton_Gold_100";
	/// <summary>
	/// Gold 500 Rune_Gold_550
	/// </summary>
	public static string DCEventID_PushButton_Gold550="PushButton_Gold_550";
	/// <summary>
	/// Gold 1200
	/// </summary>
	public static string DCEventID_PushButton_Gold1200="PushButton_Gold_1200";
	/// <summary>
	/// Gold 2650
	/// </summary>
	public static string DCEventID_PushButton_Gold2650="PushButton_Gold_2650";
	/// <summary>
	/// Gold 6800
	/// </summary>
	public static string DCEventID_PushButton_Gold6800="PushButton_Gold_6800";
	/// <summary>
	/// Pack_SpecialOffer=new Money
	/// </summary>
	public static string DCEventID_PushButton_SpecialOffer="PushButton_Pack001";
	
	/// <summary>
	/// Pack_5=Refresh Runes
	/// </summary>
	public static string DCEventID_PushButton_Pack_5="PushButton_Packa";
	/// <summary>
	/// Pack_10=Freind Helps(Game Over)
	/// </summary>
	public static string DCEventID_PushButton_Pack_10="PushButton_Packb";
	/// <summary>
	/// Pack_15=Half Price On Map
	/// </summary>
	public static string DCEventID_PushButton_Pack_15="PushButton_Packc";
	
	/// <summary>
	/// Pack_25=1000gold + 2long+2magic
	/// </summary>
	public static string DCEventID_PushButton_Pack_25="PushButton_Packd";
	/// <summary>
	/// Pack_50=Half Price On OpenTime
	/// </summary>
	public static string DCEventID_PushButton_Pack_50="PushButton_Packe";
	/// <summary>
	/// NoAds
	/// </summary>
	public static string DCEventID_PushButton_NoAds="PushButton_NoAds";
	
	/// <summary>
	/// Gold 100 Rune_Gold_100
	/// </summary>
	public static string DCEventID_Purchase_Gold100="Purchase_Gold_100";
	/// <summary>
	/// Gold 500 Rune_Gold_550
	/// </summary>
	public static string DCEventID_Purchase_Gold550="Purchase_Gold_550";
	
		/// <summary>
	/// Gold 1200
	/// </summary>
	public static string DCEventID_Purchase_Gold1200="Purchase_Gold_1200";
	/// <summary>
	/// Gold 2650
	/// </summary>
	public static string DCEventID_Purchase_Gold2650="Purchase_Gold_2650";
	/// <summary>
	/// Gold 6800
	/// </summary>
	public static string DCEventID_Purchase_Gold6800="Purchase_Gold_6800";
	
	/// <summary>=Same As PushButton_Pack001
	/// Pack_SpecialOffer=new Money
	/// </summary>
	public static string DCEventID_Purchase_SpecialOffer="Purchase_Pack001";
	
	
	/// <summary>
	/// Pack_5=Refresh Runes
	/// </summary>
	public static string DCEventID_Purchase_Pack_5="Purchase_Packa";
	/// <summary>
	/// Pack_10=Freind Helps(Game Over)
	/// </summary>
	public static string DCEventID_Purchase_Pack_10="Purchase_Packb";
	/// <summary>
	/// Pack_15=Half Price On Map
	/// </summary>
	public static string DCEventID_Purchase_Pack_15="Purchase_Packc";
	
	/// <summary>
	/// Pack_25=1000gold + 2long+2magic
	/// </summary>
	public static string DCEventID_Purchase_Pack_25="Purchase_Packd";
	/// <summary>
	/// Pack_50=Half Price On OpenTime
	/// </summary>
	public static string DCEventID_Purchase_Pack_50="Purchase_Packe";
	/// <summary>
	/// NoAds
	/// </summary>
	public static string DCEventID_Purchase_NoAds="Purchase_NoAds";
	
	
	/// <summary>
	/// PushButton_Gold_Shop_GoldAds
	/// </summary>
	public static string DCEventID_PushButton_Shop_GoldAds="PushButton_Shop_GoldAds";
	
	/// <summary>
	/// Sepcial 1
	/// </summary>
	public static string DCEventID_PushButton_AddHeartAds="PushButton_AddHeartAds";
	/// <summary>
	/// Speical 2
	/// </summary>
	public static string DCEventID_PushButton_AddHeartFriends="PushButton_AddHeartFriends";
	/// <summary>
	/// PushButton_Gold_AdsInLevel
	/// </summary>
	public static string DCEventID_PushButton_AdsInLevel="PushButton_AdsInLevel";
	/// <summary>
	/// PushButton_Gold_PackInMap
	/// </summary>
	public static string DCEventID_PushButton_PackInMap="PushButton_PackInMap";
	
	/// <summary>
	/// PushButton_Gold_PreItem
	/// </summary>
	public static string DCEventID_PushButton_PreItem="PushButton_PreItem";
	
	/// <summary>
	/// PushButton_Gold_ToolUse
	/// </summary>
	public static string DCEventID_PushButton_ToolUse="PushButton_ToolUse";
	
	/// <summary>
	/// GoldUse
	/// </summary>
	public static string DCEventID_GoldUse="GoldUse";
	/// <summary>
	/// LevelPass
	/// </summary>
	public static string DCEventID_LevelPass="LevelPass";
	

	/// <summary>
	/// Open TurnTable
	/// </summary>
	public static string DCEventID_OpenTurnTable="Open Spin Table";

	/// <summary>
	/// Turn Table Reward
	/// </summary>
	public static string DCEventID_SpinReward="Spin Reward";
	
	/// <summary>
	/// Shop
	/// </summary>
	public static string DCEventID_OpenShop_Gold="Shop_Gold";
	
	/// <summary>
	/// Shop
	/// </summary>
	public static string DCEventID_OpenShop_Pack="Shop_Pack";


	/// <summary>
	/// On Click Update Button
	/// </summary>
	public static string DCEventID_PushButton_Update="PushButton_Update";
	#endregion

	//Sound Effects
	public static class M_AudioName
	{
		/// <summary>
		/// Most values equal their field name, but some differ: BombPowerChange holds
		/// "Bomb_Change", Combo holds "combo", and the Boss fields hold names starting with
		/// "BOSS_".
		/// </summary>
		public static string BOSS_Random = "BOSS_Random";
		public static string Bottle_Explosion = "Bottle_Explosion";
		public static string HarvestCharging = "HarvestCharging";
		public static string Loading_into = "Loading_into";
		public static string UI_PopShow="UI_PopShow";

		public static string Skill_Launch="Skill_Launch";

		public static string Voice_Egg1 = "Voice_Egg1";
		public static string Voice_Egg2 = "Voice_Egg2";

		public static string intro = "intro";
		public static string win = "win";

		public static string Audio_Tool = "tool";
		public static string Revive_Show="Revive_Show";
		public static string SpecialOffer_Show="SpecialOffer_Show";
		public static string Lose="Lose";

		public static string Spin_Start="Spin_Start";
		public static string Spin_Result="Spin_Result";

		public static string Target_Finished="Target_Finished";
		public static string collect_star="collect_star";

		public static string New_Level_Show="New_Level_Show";

		public static string BombPowerChange="Bomb_Change";

		public static string UI_PushButton="UI_PushButton";

		//Tool Play
		public static string CleanIce="CleanIce";
		public static string CleanStone="CleanStone";
		public static string CleanRope="CleanRope";
		public static string LightStar="LightStar";


		public static string ExchangeFail="ExchangeFail";

		public static string HarvestLightning = "HarvestLightning";

		/// <summary>
		/// Bat
		/// </summary>
		public static string BatFly="BatFly";

		/// <summary>
		/// Classics Collection
		/// </summary>
		public static string CollectItem="CollectItem";

		/// <summary>
		/// Bless Collection
		/// </summary>
		public static string CollectBlessItem="CollectBlessItem";

		/// <summary>
		/// PC Collection
		/// </summary>
		public static string CollectPCItem="CollectPCItem";

		/// <summary>
		/// Boss Come In
		/// </summary>
		public static string Boss_In="BOSS_In";
		public static string Boss_Hurt="BOSS_Hurt";
		public static string Boss_Skill="BOSS_Skill";
		public static string Boss_Die="BOSS_Die";


		public static string MultyItemCreate="MultyItemCreate";

		//Succeed
		public static string Combo="combo";

		//Video Count Some sentences
		public static string Voice_LevelBoss="Voice_LevelBoss";
		public static string Voice_LevelNormal="Voice_LevelNormal";
		public static string Voice_LevelSpecial="Voice_LevelSpecial";
		public static string Voice_LevelKey="Voice_LevelKey";

		public static string Voice_VictoryTag="Voice_VictoryTag";
		public static string Voice_Judge="Voice_Judge";

		public static string ItemDrop="ItemDrop";

		public static string ResetMap="ResetMap";

		public static string Explosion_Five="Explosion_Five";
		public static string Explosion_Five_ER="Explosion_Five_ER";
		public static string Explosion_Four="Explosion_Four";
		public static string Explosion_Cross="Explosion_Cross ";

		public static string MultyItemCreate_Five="MultyItemCreate_Five";
		public static string MultyItemCreate_Four="MultyItemCreate_Four";
		public static string MultyItemCreate_Cross="MultyItemCreate_Cross";
		public static string MultyItemCreate_Square="MultyItemCreate_Square";

		public static string FoundSun="FoundSun";
		public static string HarvestBoom="HarvestBoom";
		public static string SpecialItemDrop_Start="SpecialItemDrop_Start";
		public static string SpecialItemDrop_End="SpecialItemDrop_End";
	}
	
	/// <summary>
	/// A new entry has an empty FBID and Name, level 1, rank 1 and score 0, and m_HeadImg stays
	/// null until it is assigned.
	/// </summary>
	public class FriendLevelScore
	{
		public string FBID=string.Empty;
		public string Name=string.Empty;

		public int Level=1;
		public int rank=1;

		public int Score=0;

		public Sprite m_HeadImg;
	}

	/// <summary>
	/// College defaults to Hepathet, which is value 0 of M_CollegeName and so also index 0 of
	/// CollegeName.
	/// </summary>
	public class WinnerInfo
	{
		public string Name;
		public int score;
		public string WinnerFBID;
		public string Time;

		public M_CollegeName College;
	}

	/// <summary>
	/// By default the centre is (0,0), power and time are 1, range is 2 and isScale is false.
	/// </summary>
	public class MoveTerm
	{
		//移动药水参数类
		public Vector2 CenterPos=Vector2.zero;
		public float Power=1;
		public float time=1;
		public bool isScale;
		public int range =2;
	}

	//Level info
	public class MapLevelData
	{
		public string MapName;
		/// <summary>
		/// M_FightMaps counts from 0 (LuxPelneNex), while GetMapIndexFromLevel counts from 1, where
		/// level 1 gives map 1.
		/// </summary>
		public M_FightMaps MapIndex;
		public int LevelIndex;

		public Vector2 LevelPos;
	}

	//LevelTarget Data
	public class LevelTarget
	{
		/// <summary>
		/// Both counts start at 0, and ImageRotation starts as no rotation.
		/// </summary>
		public int NeedCount=0;

		public int OwnCount=0;

		public Sprite m_TargetSprite;
		public Quaternion ImageRotation=Quaternion.identity;
	}

	public static string GetTimeStamp()
	{
		// This measures whole seconds since the Unix epoch on the UTC clock.
		TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
		// Convert.ToInt64 rounds the double seconds to the nearest whole second, with halves going
		// to even, rather than truncating.
		return System.Convert.ToInt64(ts.TotalSeconds).ToString();
	}

	public static long GetTimeStampToInt64()
	{
		// This gives the same value as GetTimeStamp, returned as a number instead of text.
		TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
		return System.Convert.ToInt64(ts.TotalSeconds);
	}

	public static int GetNextNoonTime()
	{
		// This uses the local clock, unlike the UTC stamps above, so day boundaries and noon
		// follow local time.
		TimeSpan ts = System.DateTime.Now - new System.DateTime(1970, 1, 1, 0 ,0 ,0 ,0);
		// Convert.ToInt64 rounds to the nearest day. Before local noon it gives today's day
		// number, and after noon it gives tomorrow's: 100.3 days gives 100, and 100.7 gives 101.
		long totalDay = System.Convert.ToInt64(ts.TotalDays);
		long totalSeconds = totalDay * 24 * 60 * 60;
		// This is the seconds from now to noon of day totalDay. At 100.3 days (8,665,920 s), noon
		// of day 100 is 8,683,200 s, which gives 17,280 s, or 4.8 hours. At 100.7 days (8,700,480
		// s), the target is noon of day 101 (8,769,600 s), which gives 69,120 s. The result
		// therefore lies between 0 and 86,400, below the modulus, so the remainder leaves it
		// unchanged. The long then goes through a string into int.Parse.
		int UTCTime = int.Parse(((totalDay*24+12)*60*60-System.Convert.ToInt64(ts.TotalSeconds))%129601+"");
		
		return UTCTime;
	}

	public static int GetMapIndexFromLevel(int level)
	{
		int MapIndex=1;
		if(level>110)
		{
			// From level 111 on, each map holds 25 levels, starting at map 7. Levels 111 and 135
			// give 7, level 136 gives 8, and level 161 gives (50/25)+7 = 9.
			MapIndex=(level-110-1)/25+7;
		}
		else
		{
			// Map 1 holds levels 1 to 10, and maps 2 to 6 hold 20 levels each. Level 10 gives
			// 19/20+1 = 1, levels 11 and 30 give 2, level 31 gives 3, and level 110 gives 119/20+1
			// = 6. Level 0 also gives 1 because integer division truncates.
			MapIndex=(level+9)/20+1;
		}
		
		return MapIndex;
	}

	//Make A Random
	public static int RandomInt(int n)
	{
		if(n>100)
		{
			// Random.Range with int arguments excludes the maximum, so this returns a value from 0
			// to n-1.
			return UnityEngine.Random.Range(0,n);
		}

		// For n up to 100, this draws 0 to 9999 and takes the remainder by n, which also gives 0
		// to n-1. Each remainder appears as often as it fits in 10,000: for n = 3, 0 appears 3,334
		// times and 1 and 2 appear 3,333 times each. n = 0 throws DivideByZeroException. A
		// negative n gives 0 to |n|-1, because the remainder takes the sign of the non-negative
		// left side.
		return UnityEngine.Random.Range(0,10000)%n;
	} 

	//Commafy
	public static string commafy(int num)
	{
		// This starts with the lowest three digits, unpadded: 1,234,567 gives "567" and 1,005
		// gives "5".
		string result = (num % 1000).ToString();
		// Each pass moves num up one group of three digits and puts that group and a comma in
		// front.
		while (num / 1000 > 0) 
		{
			num /= 1000;
			if (num > 0)
			{
				// Pads the lower group with leading zeros so that 5 becomes "005" before a higher
				// group is prefixed. Each padded group and its comma take 4 chars, so the length
				// modulo 4 is the length of the unpadded group in front.
				switch (result.Length % 4) 
				{
				case 1:
					result = "00" + result;
				break;
				case 2:
					result = "0" + result;
				break;
				default:
				break;
				}
			}
		
			// Traced for 1,234,567: the first pass gives "234,567" and the second gives
			// "1,234,567". For 1,005, the padding first turns "5" into "005", so the result is
			// "1,005".
			result = ((num % 1000) + ",") + result;
		}
		
		if(result==string.Empty)
		{
			result="0";
		}
		
		return result;
	}

	public static void SetItemLayer(GameObject m_item,int y,M_ItemType m_type=M_ItemType.Normal)
	{
		// A null item is ignored, and nothing happens.
		if(m_item!=null)
		{
			Vector3 m_pos=m_item.transform.localPosition;
			// Depth depends only on the row y, with z = y - 9, so row 0 sits at -9 and row 3 at
			// -6. The item's x and y stay unchanged.
			m_pos.z=-9+y;
			
			m_item.transform.localPosition=m_pos;
		}
	}

	/// <summary>
	/// Encodes each UTF-16 char as its decimal code, joined with "-", so "AB" gives "65-66"; an
	/// empty string gives an empty string. A surrogate pair gives one code, its code point.
	/// </summary>
	public static string Chinese2Number(string text)
	{
		string result=string.Empty;
		
		// A null text throws NullReferenceException here.
		int len = text.Length;
		for(int i=0;i<len;i++)
		{
			// At a high surrogate, ConvertToUtf32 reads the whole pair, and the i++ below skips
			// the low half so it is not encoded twice. An unpaired surrogate makes ConvertToUtf32
			// throw ArgumentException.
			int code=char.ConvertToUtf32(text,i);
			if(char.IsHighSurrogate(text,i)) i++;
			// A "-" goes before every code except the first, so "Hi" gives "72-105".
			result+=(result==string.Empty?string.Empty:"-")+code;
		}
		
		return result;
	}

	/// <summary>
	/// Reverses Chinese2Number; an empty string gives an empty string. Every other part must parse
	/// as an int code point, so a doubled "-" makes int.Parse throw FormatException.
	/// </summary>
	public static string Number2Chinese(string number)
	{
		string result=string.Empty;
		// A null number passes this check and then throws NullReferenceException at Split.
		if(number==string.Empty) return result;
		
		// "-"[0] is the char '-', so this splits on each single hyphen.
		string[] numbers=number.Split("-"[0]);
		
		foreach(string n in numbers)
		{
			
			int _n=int.Parse(n);
			// ConvertFromUtf32 throws ArgumentOutOfRangeException for negative values, values
			// above 0x10FFFF, and surrogate code points 0xD800 to 0xDFFF.
			result+=char.ConvertFromUtf32(_n);
		}
		return result;
	}

	public static int CheckDistanceByIndex(Vector2 centerPos,Vector2 checkPos)
	{
		int result=0;
		
		int x_m=(int)Mathf.Abs(checkPos.x-centerPos.x);
		int y_m=(int)Mathf.Abs(checkPos.y-centerPos.y);
		// This is the larger of the two axis gaps, so all eight neighbours of a cell are 1 away.
		// (2,3) to (5,1) gives max(3,2) = 3. Each gap is truncated to int first, so a gap of 1.9
		// counts as 1.
		result=x_m>y_m?x_m:y_m;
		
		return result;
	}

	public static bool IntToBool(int n)
	{

		// Any non-zero n, negative ones included, gives true. A round trip through BoolToInt turns
		// 5 into true and then into 1, not back into 5.
		if(n==0)
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	public static int BoolToInt(bool TorF)
	{
		if(TorF)
		{
			return 1;
		}
		else
		{
			return 0;
		}
	}

	public static string getDClevelID()
	{
		int level = M_GameData.getMapLevel();
		if(M_GameData.isChallengeMod)
		{
			// For example, map level 12 gives "LV12_Challenge" in challenge mode and "LV12"
			// otherwise.
			return "LV"+level+"_Challenge";
		}
		return "LV"+level;
	}

	public static string IntToTimeType_Hour(int time)
	{
		// This default is returned as is when time is zero or negative.
		string result = "00:00:00";

		if(time>0)
		{
			result=string.Empty;
			int _t=time/3600;

			string specialAdd;

			// Only two hour digits fit, so 100 hours (360,000 s) or more shows "99:99:99".
			if(_t>99)
			{
				return "99:99:99";
			}
			else
			{
				// Single-digit hours get a leading 0, so 3,725 s is 1 hour and begins "01:".
				if(_t<10)
				{
					specialAdd=result;
					result=specialAdd+"0"+_t+":";
				}
				else
				{
					result+=_t+":";
				}
			}

			// These are the minutes left after whole hours: 3,725 % 3,600 = 125, and 125 / 60 = 2,
			// giving "02:".
			_t=(time%3600)/60;
			if(_t<10)
			{
				specialAdd=result;
				result=specialAdd+"0"+_t+":";
			}
			else
			{
				result+=_t+":";
			}
			
			// These are the seconds: 3,725 % 60 = 5, so the full result is "01:02:05". For 36,000
			// s the result is "10:00:00".
			_t=time%60;
			if(_t<10)
			{
				result+="0"+_t;
			}
			else
			{
				result+=_t;
			}
		}
		return result;
	}
}
