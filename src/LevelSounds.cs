/*
 * Plays a level's music and sound effects. Music uses the AudioSource components on the child
 * "Musics", indexed by M_MusicIndex_Level. Each one-shot effect gets a new child object, which
 * Update destroys once it stops playing. Tagged effects loop until StopTagAudio removes them.
 */
using UnityEngine;
using System.Collections;

public class LevelSounds : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other scripts reach the most recently awakened instance.
	/// </summary>
	public static LevelSounds Instance = null;

	AudioSource[] m_musics;

	ArrayList m_audios = new ArrayList();
	ArrayList m_tagAudios = new ArrayList();

	void Awake ()
	{
		Instance = this;
	}

    // Use this for initialization
    void Start ()
	{
		m_musics = transform.FindChild ("Musics").GetComponents<AudioSource>();
		PlayMusic (M_MusicIndex_Level.BackGround);

    }
	
	// Update is called once per frame
	void Update ()
	{
		for(int i = 0;i < m_audios.Count;i++)
		{
			if(!((GameObject)m_audios[i]).GetComponent<AudioSource>().isPlaying)
			{
				Destroy(m_audios[i] as GameObject);
				m_audios.RemoveAt(i);
				// Stepping i back after RemoveAt keeps the next entry from being skipped.
				i--;
			}
		}

		// Clearing this every frame lets PlayAudio play a given name at most once per frame.
		m_PlayedAudios.Clear ();
	}

	public void PlayMusic(M_MusicIndex_Level index)
	{
		if(M_GameData.getIsMusicOpen())
		{
			if(!m_musics[(int)index].isPlaying)
				m_musics[(int)index].Play ();
		}
	}

	public void StopMusic(M_MusicIndex_Level index)
	{
		m_musics[(int)index].Stop ();
	}

	public void stopAllMusic()
	{
		// Touches only the first four music sources, so "Musics" needs at least four.
		for(int i = 0 ;i < 4 ; i ++)
		{
			m_musics[i].Stop();
		}
	}

    ArrayList m_PlayedAudios = new ArrayList();
	public void PlayAudio(string Name)
	{
		if (m_PlayedAudios.Contains(Name))
			return;
		// The name is recorded even when audio is switched off.
		m_PlayedAudios.Add (Name);
		if (M_GameData.getIsAudioOpen ()) {
			GameObject go = new GameObject ();
			go.transform.parent = this.transform;
			AudioClip ac = Resources.Load ("Sounds/Audios/" + Name)as AudioClip;	

			AudioSource au = go.AddComponent<AudioSource> ();
			au.clip = ac;
			au.Play ();
			m_audios.Add (go);

			//非语音的声音 变小
			if(!Name.StartsWith("Voice_"))
			{
				au.volume = 0.6f;
			}
		}
    }

	public void PlayAudio(string Name,string tag)
    {
		if(M_GameData.getIsAudioOpen())
		{
			ArrayList al = new ArrayList();
			
			GameObject go = new GameObject ();
			go.transform.parent = this.transform;
			AudioClip ac = Resources.Load ("Sounds/Audios/" + Name)as AudioClip;
			
			AudioSource au = go.AddComponent<AudioSource> ();
			au.clip = ac;
			au.loop = true;
			au.Play ();
			
			al.Add(tag);
			al.Add(go);
			
			// Each entry is a two-item list, with the tag at index 0 and the object at index 1.
			m_tagAudios.Add(al);

		}

	}

	public void StopTagAudio(string tag)
	{
		for(int i = 0; i < m_tagAudios.Count;i++)
		{
			if(tag == (string)((ArrayList)m_tagAudios[i])[0])
			{
				Destroy((GameObject)((ArrayList)m_tagAudios[i])[1]);
				m_tagAudios.RemoveAt(i);
				// Only the first entry with a matching tag is stopped.
				break;
			}
		}
	
	}
}
