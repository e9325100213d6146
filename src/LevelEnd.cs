using UnityEngine.UI;
using UnityEngine;

public class LevelEnd : MonoBehaviour {

	public Text m_endText;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setText(string m_text)
	{
		m_endText.text = m_text;
	}

	public void restartLevel()
	{
		LevelManager.Instance.restartLevel ();
	}

	public void startNextLevel()
	{
		// Defaults to 8 when no level is saved. Only levels below 10 advance, so at 10 or above
		// this does nothing.
		int Index = PlayerPrefs.GetInt ("MapLevel", 8);
		if (Index < 10) 
		{
			LevelManager.Instance.startLevel (Index + 1);
		}
	}
}
