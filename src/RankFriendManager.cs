/*
 * Fills one friend leaderboard row. InitFriend looks up the row's text and images, then writes
 * score and rank, so rank 3 shows "3.". When the friend's FBID matches the stored one, the row
 * gets its own colours and the local user name. Another friend's name replaces the prefab text
 * only when it is non-empty and not the default user name. A head sprite is applied only when one
 * is supplied.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankFriendManager : MonoBehaviour {

	Transform m_transform;
	Text Text_Rank,Text_Score,Text_Name;
	Image Image_Head,Image_RankTable,Image_Bg;
	private string m_ID;
	private Color Color_RankTable = new Color(0.8509804f,0.4235294f,0.007843138f);
	/// <summary>
	/// Shared by the name and score text on the player's own row.
	/// </summary>
	private Color Color_NameAndScore = new Color(0.9843137f,1,0.5843138f);
	private Color Color_Bg = new Color(0.7176471f,0.6588235f,0.1607843f);

	void Start () {
	
	}

	public void InitFriend(M_Functions.FriendLevelScore m_friend)
	{
		m_transform = transform;
		Text_Rank = m_transform.FindChild("Rank_table").FindChild("Rank").GetComponent<Text>();
		Text_Name = m_transform.FindChild("Name").GetComponent<Text>();
		Text_Score = m_transform.FindChild("Scores").GetComponent<Text>();
		Image_RankTable = m_transform.FindChild("Rank_table").GetComponent<Image>();
		Image_Bg = m_transform.GetComponent<Image>();
		Image_Head = m_transform.FindChild("Avatar").GetComponent<Image>();
		m_ID = m_friend.FBID;

		Text_Score.text = m_friend.Score.ToString ();
		Text_Rank.text = m_friend.rank + ".";
		if (m_ID == M_GameData.GetFBID())
		{
			Image_Bg.color = Color_Bg;
			Image_RankTable.color = Color_RankTable;
			Text_Name.color = Color_NameAndScore;
			Text_Score.color = Color_NameAndScore;
			Text_Name.text = M_GameData.GetUserName();
		}
		else
		{
			if (m_friend.Name != string.Empty && m_friend.Name != M_Functions.DefaultUserName)
			{
				Text_Name.text = m_friend.Name;
			}
		}
		if (m_friend.m_HeadImg != null)
		{
			Image_Head.sprite = m_friend.m_HeadImg;
		}
	}
	private void ShowName(string Name)
	{
		Text_Name.text = Name;
	}
	private void ShowHead(Sprite m_HeadImg)
	{
		Image_Head.sprite = m_HeadImg;
	}

}
