/*
 * Plays sound effects and background music through two AudioSources. SwitchScene must run first:
 * it loads the common clip holder once and swaps in the scene holder, which PlayAudio searches
 * after the common one. PlayMusic starts a track at zero volume, and Update raises it to full over
 * _fadeInOutTimeMax seconds or lowers and stops it while a fade-out runs.
 */
using UnityEngine;
using ClientCore;

public class SoundManager : MonoBehaviour {

	public static SoundManager instance
	{
		get { return Singleton<SoundManager>.Instance; }
	}

	public AudioSource music;
	private string _musicName;
	public AudioSource sound;
	AudioClipsHolder _commonAudioClips;
	AudioClipsHolder _sceneAudioClips;
	private bool _fadeOuting = false;
	private bool _fadeInning = false;
	private float _fadeInOutTime = 0;
	private float _fadeInOutTimeMax = 1f;

	void Start()
	{
		
	}

	private AudioClipsHolder LoadAudioHolder(string name)
	{
		var go = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Audio", name, this.transform);
		return go.GetComponent<AudioClipsHolder>();
	}

	/// <summary>
	/// 场景切换的声音
	/// </summary>
	public void SwitchScene(SceneType sceneType)
	{
		string sceneFileName = null;
		switch (sceneType)
		{
			case SceneType.GAME:
				sceneFileName = "Level_Sounds";
				break;
			case SceneType.HALL:
				sceneFileName = "Map_Sounds";
				break;
		}

		if(sceneFileName != null)
		{
			if(_sceneAudioClips != null)
			{
				// Returning here skips the common-holder check, which is reached only when the
				// scene holder is new or missing.
				if(_sceneAudioClips.name == sceneFileName)
					return;
				
				Destroy(_sceneAudioClips.gameObject);
			}
			_sceneAudioClips = LoadAudioHolder(sceneFileName);
		}

		if(_commonAudioClips == null)
		{
			_commonAudioClips = LoadAudioHolder("Common_Sounds");
		}
	}

	public void PlayAudio(int soundId, float delay = 0)
	{
		// The table lookup by soundId happens before any of the null checks below.
		string soundName = TSingleton<TableDB>.Singleton.SoundFileTable [soundId].m_SoundName;

		if (_commonAudioClips == null)
        {
			Debug.Log("_commonAudioClips null!");
            return;
        }
		if(soundName == null)
		{
			Debug.Log("Sound Name null: " + soundName);
			return;
		}

		// A common clip wins over a scene clip with the same name.
		AudioClip audioClip = _commonAudioClips.TryGetAudioClip(soundName);
		if(audioClip == null && _sceneAudioClips != null)
			audioClip = _sceneAudioClips.TryGetAudioClip(soundName);

		if(audioClip != null)             
		{
			// A positive delay goes through LeanTween instead of the effects source.
			if(delay>0 && PlayerData.instance.isSoundOpen)
				LeanTween.delayedSound(audioClip, Vector3.zero, 1).setDelay(delay);
			else if (delay<=0 && PlayerData.instance.isSoundOpen)
            {
                sound.PlayOneShot(audioClip);
            }
		}
		else
		{
			Debug.LogErrorFormat("clip {0} is null", soundName);
		}    
	}


	public void PlayMusic(string name, bool loop = true)
	{
        bool play = true;
		// A new name always loads and plays; the same name plays again only if it has stopped.
		if (_musicName != name)
		{
			music.clip = Resources.Load<AudioClip>("Prefabs/Audio/" + name);
		}
		else if (music.isPlaying)
		{
			play = false;
		}

		// stop fade out
		if (_fadeOuting)
		{
			// A running fade-out is cancelled and the track restarts, even if it was still
			// playing.
			_fadeOuting = false;
			_fadeInOutTime = 0;
			play = true;
		}

		_musicName = name;

		music.loop = loop;
        if (play)
		{
			music.Play();

			// Every start begins the fade-in again from volume 0.
			_fadeInning = true;
			_fadeInOutTime = 0;
			music.volume = 0.0f;
		}

        // With music off in PlayerData, the source is stopped even though the fade-in flag stays
        // set.
        if (play && PlayerData.instance.IsMusicOpen)
        {
            music.Play();
        }else if (!PlayerData.instance.IsMusicOpen)
        {
            music.Stop();
        }
        
	}

	void Update()
	{
		if (_fadeOuting)
		{
			this._fadeInning = false;
			this._fadeInOutTime += Time.deltaTime;
			if (_fadeInOutTime >= _fadeInOutTimeMax)
			{
				this._fadeOuting = false;
				music.volume = 0;
				music.Stop();
			}
			else
			{
				// Linear: after 0.25 of a 1-second fade, volume is 0.75.
				music.volume = 1 - _fadeInOutTime / _fadeInOutTimeMax;
			}
		}

		if (_fadeInning)
		{
			this._fadeInOutTime += Time.deltaTime;
			if (_fadeInOutTime >= _fadeInOutTimeMax)
			{
				this._fadeInning = false;
				music.volume = 1;
			}
			else
			{
				// Both fades share _fadeInOutTime, so it is reset whenever either fade starts.
				music.volume = _fadeInOutTime / _fadeInOutTimeMax;
			}
		}
	}
		
}
