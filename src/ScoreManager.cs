/*
 * Keeps per-level star counts in PlayerPrefs and rates combo chains. Callers reset and count the
 * combos, and evaluateCombos turns the count into one to three stars, spawning the matching prefab
 * and playing a judge voice.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour
{
	/// <summary>
	/// Indices 0 to 2 hold the one-, two- and three-star ratings, index 3 the UI star and index 4
	/// the victory star.
	/// </summary>
	public GameObject[] m_evaluates;	//ui上的评价
	 
	
	int[] scores;//电脑端运行的时候使用数组保存每个级别的星星数

	int Combos;		//连击数

	string scoreHead = "Score";

	public static ScoreManager Instance = null;

	int LevelCount = 200;

	void Awake ()
	{
		Instance = this;
	}



	// Use this for initialization
	void Start ()
	{
		scores = new int[LevelCount];
		InitScores ();
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	//把玩家玩过每个级别所设置的星星个数重新加载出来
	void InitScores ()
	{
		for(int i =0; i < LevelCount; i++)
		{
			// Keys are "Score" plus the level number, e.g. "Score5"; a missing key gives 0.
			scores[i] = PlayerPrefs.GetInt(scoreHead + i,0);
		}
	}


	//根据参数设置不同级别的星星个数
	public void SetScore (int Level, int Score)
	{
		PlayerPrefs.SetInt(scoreHead + Level,Score);
	}


	//根据参数重新获取不同级别的星星个数
	public int GetScore(int Level)
	{
		// Reads PlayerPrefs directly, so it reflects SetScore at once.
		return PlayerPrefs.GetInt (scoreHead + Level,0);
	}

	/// <summary>
	/// Resets the combos.
	/// </summary>
	public void resetCombos()
	{
		Combos = 0;
	}

	/// <summary>
	/// Adds the combos.当花朵消除的时候把连击数加一
	/// </summary>
	public void addCombos()
	{
		Combos ++;
	}

	/// <summary>
	/// Evaluates the combos.根据连击数设置1~3颗星
	/// </summary>
	public void evaluateCombos()
	{
		if (Combos < 12)
			return;

		int m_n = 0;

		if (Combos >= 24) {
			m_n = 3;
		} else if (Combos >= 18) {
			m_n = 2;
		} else if (Combos >= 12) {
			m_n = 1;
		}
		// For 20 combos m_n is 2, so m_evaluates[1] appears at (0, 300) and the voice name ends in
		// "2".
		GameObject eva = Instantiate (m_evaluates [m_n - 1], new Vector2 (0, 300), Quaternion.identity)as GameObject;
		LevelSounds.Instance.PlayAudio (M_Functions.M_AudioName.Voice_Judge + m_n);
	}

	public GameObject LightingAUIStar (Vector2 m_pos, Quaternion m_rot)
	{
		return Instantiate (m_evaluates [3], m_pos, m_rot)as GameObject;
	}

	public GameObject LightingAVictoryStar (Vector2 m_pos, Quaternion m_rot)
	{
		return Instantiate (m_evaluates [4], m_pos, m_rot)as GameObject;
	}
}
