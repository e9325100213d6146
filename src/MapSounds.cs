/*
 * Plays music and one-shot sound effects in map scenes, using the AudioSource components on the
 * child "Musics" indexed by M_MusicIndex_Map. Background music starts in Start unless the loaded
 * scene is "TitleSence".
 */
using UnityEngine;

public  class MapSounds : MonoBehaviour
{
	public static MapSounds Instance = null;

	AudioSource[] m_musics;
	AudioSource[] m_audios;

	void Awake ()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		m_musics = transform.FindChild ("Musics").GetComponents<AudioSource>();
		m_audios= transform.FindChild ("Audios").GetComponents<AudioSource>();

		if(M_GameData.getIsMusicOpen() && !Application.loadedLevelName.Equals("TitleSence"))
		{
			PlayMusic (M_MusicIndex_Map.BackGround);
		}
	}

	public void PlayMusic(M_MusicIndex_Map index)
	{
		if(M_GameData.getIsMusicOpen())
		{
			// A source that is already playing is left alone instead of restarting.
			if(!m_musics[(int)index].isPlaying)
				m_musics[(int)index].Play ();
		}
	}

	public void StopMusic(M_MusicIndex_Map index)
	{
		// Stops the source even when music is switched off in M_GameData.
		m_musics[(int)index].Stop ();
	}

	public void stopAllMusic()
	{
		// Stops every music source.
		for(int i = 0 ;i < m_musics.Length ; i ++)
		{
			m_musics[i].Stop();
		}
	}

	public void PlayAudio(string Name)
	{
		if(M_GameData.getIsAudioOpen())
		{
			GameObject go = new GameObject ();
			go.transform.parent = this.transform;
			AudioClip ac = Resources.Load ("Sounds/Audios/" + Name)as AudioClip;	

			// Each object is destroyed once its clip has played.
			AudioSource au = go.AddComponent<AudioSource> ();
			au.clip = ac;
			au.Play ();
			// With a missing clip the delay is 0, so the object is removed right away.
			Destroy (go, ac != null ? ac.length : 0f);
		
			if(!Name.StartsWith("Voice_"))
			{
				au.volume = 0.6f;
			}
		}
	}
}
