using UnityEngine;
using System;
using SimpleJSON;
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
