/*
 * Collects the AudioSource components on the children "Musics" and "Audios" in Start, logs their
 * counts, and can play the first music source.
 */
using UnityEngine;

public class SoundsManager : MonoBehaviour 
{
	private  AudioSource[] m_musics;
	private AudioSource[] m_audios;
	private string SenceName;

	
	void Start () {
		m_musics = transform.FindChild("Musics").GetComponents<AudioSource>();
		m_audios= transform.FindChild ("Audios").GetComponents<AudioSource>();
		Debug.Log(m_musics.Length + "" + m_audios.Length);
	}
	
	
	/*背景音乐控制函数*/
	public void	PlayMapMusic_Bg()
	{
		m_musics[0].Play ();
	}
}
