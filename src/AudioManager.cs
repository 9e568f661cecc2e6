/*
 * Plays one music or sfx clip through an AudioSource and keeps it in step with every other playing
 * instance through the shared AudioSubject observer list. A caller sets the properties and calls
 * audioSet. audioSet either reuses a registered source with the same file or attaches this one,
 * then loads the clip, sets loop, volume and pitch, runs the action and pushes any bus change to
 * all registered managers. Each Update then steps fades, bus volume ramps and music list playback,
 * and destroys the GameObject once the clip or list has ended. Managers write into each other's
 * fields through the public properties.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ClientCore;

[RequireComponent (typeof (AudioSource))]
class AudioManager : MonoBehaviour {

	/// <summary>
	/// Request code read by mAction: 1 plays, 2 pauses, 3 unpauses, 4 stops. Only 1 replaces
	/// running music.
	/// </summary>
	private int action;
	private AudioSource audioSource;
	private AudioSubject audioSubject;
	private int bus;
	private float bus_delay_last_now;
	private float bus_delay_last_past;
	private float bus_delay_now;
	private float bus_delay_past;
	/// <summary>
	/// bus_group and bus_return hold a bus transition. While they differ and bus_group is nonzero,
	/// mBusGroupStart ramps bus_volume, and mDestroy restores the shared group to bus_return.
	/// </summary>
	private int bus_group = 1;
	private bool bus_resume_flag;
	private float bus_resume_now;
	private float bus_resume_past;
	private float bus_resume_volume_now;
	private float bus_resume_volume_past;
	private int bus_return = 1;
	private bool bus_start_flag;
	private float bus_volume = 1f;
	private float[] bus_volume_group_now;
	private float[] bus_volume_group_past;
	private AudioClip clip;
	private int define;
	private float delay;
	private bool delay_yield_flag = true;
	private AudioObserver destroyObserver;
	private string file = string.Empty;
	private List<string> fileList = new List<string> ();
	private string[,] fileList1;
	private string[,] fileList2;
	private int global = 1;
	private bool global_music_flag;
	private bool global_sfx_flag;
	/// <summary>
	/// Countdown in milliseconds. While any registered manager with the same file has it above
	/// zero, audioSet creates nothing.
	/// </summary>
	private int limited;
	private bool list_change_flag;
	private bool list_first_flag;
	private bool list_isstop_flag;
	private int list_num = 1;
	private bool list_stop_flag;
	/// <summary>
	/// -1 loops natively until stopped, after which the manager destroys itself. 0 lets mLoop
	/// decide from the list. Above zero loops natively.
	/// </summary>
	private int loop;
	private float music_fade_in;
	private bool music_fade_in_flag;
	private float music_fade_in_rate;
	private bool music_fade_in_start_flag;
	private float music_fade_in_temp;
	private float music_fade_out;
	private bool music_fade_out_flag;
	private float music_fade_out_rate;
	private bool music_fade_out_start_flag;
	private float music_fade_out_temp;
	private IList<AudioObserver> observers;
	private float pitch = 1f;
	private float pitch_max = 1f;
	private float pitch_min = 1f;
	private string rule = string.Empty;
	private float time;
	/// <summary>
	/// Per-entry codes kept parallel to fileList. 0 and -3 play once and are removed, -6 starts
	/// through a delay coroutine, and -4 and -5 force looping when the list restarts. audioSet
	/// reads type[0] for music, so it must hold at least one entry.
	/// </summary>
	private List<int> type;
	private float volume = 1f;
	private float volume_max = 1f;
	private float volume_min = 1f;

	public void AudioAction(AUDIO_TYPE type){
		switch(type){
			case AUDIO_TYPE.PLAY: AudioSource.Play ();
				break;
			case AUDIO_TYPE.PAUSE: AudioSource.Pause ();
				break;
			case AUDIO_TYPE.RESUME: AudioSource.UnPause ();
				break;
			case AUDIO_TYPE.STOP: AudioSource.Stop ();
				break;
		default:
			break;
		}
	}

	/// <summary>
	/// Call only after File, Rule, Action and, for music, Type are set. The steps run in this order
	/// because mLoop, mVolume and mPitch write to the source that createAudioSourceByAction
	/// selects.
	/// </summary>
	public void audioSet() {

		bool create = true;

		// Every registered manager is scanned, so one still-limited instance of the same file
		// suppresses this whole call.
		foreach (AudioObserver observer in observers) {
			if (observer.AudioManager.File == file && observer.AudioManager.limited > 0) {
				create = false;
			}
		}

		// Re-arms the one-shot delay coroutine guard before mAction can start it.
		if (this.rule == "music" && this.type [0] == -6) {
			this.delay_yield_flag = true;
		}

		if (create) {
			createAudioSourceByAction ();
			mFile ();
			mLoop ();
			// Music with a fade-in starts silent, and musicFadeIn then raises it to volume over
			// music_fade_in seconds.
			if (music_fade_in > 0) {
				audioSource.volume = 0;
			} else {
				mVolume (1);
			}
			mPitch ();
			mAction ();
			mBusStartFlag ();
		}
	}

	private void Awake(){
		audioSubject = AudioSubject.GetInstance ();
		observers = audioSubject.getObservers ();
	}

	private AudioSource createAudioSourceByAction () {

		bool create = true;

		// Playing music fades out and schedules destruction of every registered music manager.
		// This happens after delay when the new entry's first type is -6. Playing sfx always
		// creates a new source.
		if (action == 1) {
			foreach (AudioObserver observer in observers) {
				if(this.rule == "music" && observer.AudioManager.Rule == "music"){
						if(this.type[0] == -6){
							StartCoroutine (deleteObserverByYield (observer, delay));
						}else{
						deleteObserver (observer);
					}
				}
			}
		} else {
			// Pause, resume and stop take over the source of a registered manager with the same
			// file, so the action affects that running sound. If several match, the last match
			// wins.
			foreach (AudioObserver observer in observers) {
				if (observer.AudioManager.File == file) {
					audioSource = observer.AudioManager.audioSource;
					create = false;
				}
			}
		}

		if (create) {
			this.audioSource = GetComponent<AudioSource> ();
			// Attaching makes this manager visible to the scans of later managers and to bus
			// notifications.
			audioSubject.Attach (new AudioObserver (this));
			if (this.rule == "music") {
				this.music_fade_in_flag = true;
				this.music_fade_in_start_flag = true;
			}
			return this.audioSource;
		} else {
			return null;
		}
	}

	/// <summary>
	/// Nothing is detached here. On its next Update the target's own musicFadeOut fades over its
	/// music_fade_out seconds, then detaches the stored observer and destroys its GameObject. With
	/// music_fade_out at zero or below, that happens on that first frame.
	/// </summary>
	private void deleteObserver(AudioObserver observer){
		observer.AudioManager.MusicFadeOutFlag = true;
		observer.AudioManager.MusicFadeOutStartFlag = true;
		observer.AudioManager.mDestroyObserver (observer);
	}

	private IEnumerator deleteObserverByYield(AudioObserver observer, float delay){
		yield return new WaitForSeconds (delay);
		deleteObserver (observer);
	}

	private void mAction(){
		switch (action){
			case 1:
				mDelayByYield ();
				// When list_first_flag is set and the first entry plays once, that entry is
				// dropped right after starting so list cycling continues from the rest. list_num
				// moves back to match the shortened list.
				if(list_first_flag && fileList.Count > 0 && (this.type[0] == 0 || this.type[0] == -3) ){
					this.fileList.RemoveAt (0);
					this.type.RemoveAt (0);
					this.list_num --;
				}
				list_first_flag = false;
				break;
			case 2:
				this.audioSource.Pause();
				break;
			case 3:
				this.audioSource.UnPause();
				break;
			case 4:
				this.audioSource.Stop ();
				break;
		}
	}

	/// <summary>
	/// Runs after another manager's mDestroy set bus_resume_flag. Any unfinished duck is cancelled,
	/// then bus_volume moves at bus_resume_volume_past per second for bus_delay_past seconds. It
	/// finally snaps to bus_resume_past, and bus_group is reset to bus_return so mBusGroupStart
	/// stops. Example: current 0.5, past 1.0 and bus_delay_past 2 give a rate of -0.25, so the
	/// level rises 0.25 per second and is held at 1.0 once it goes above.
	/// </summary>
	private void mBusGroupResume(){
		if (this.bus_resume_flag && !this.list_change_flag) {
			if (this.bus_delay_now > 0) {
				this.bus_delay_now = 0;
			}
			if (this.bus_delay_past > 0) {
				this.bus_volume -= this.bus_resume_volume_past * Time.deltaTime;
				if (this.bus_volume > this.bus_resume_past && this.bus_resume_volume_past != 0) {
					this.bus_volume = this.bus_resume_past;
					mVolume (1);
				} else {
					mVolume (1);
				}

				this.bus_delay_past -= Time.deltaTime;
			} else {
				this.bus_group = this.bus_return;
				this.bus_volume = this.bus_resume_past;
				this.bus_resume_flag = false;
				mVolume (1);
			}
		}
	}

	/// <summary>
	/// Moves this manager toward the shared group's current volume while bus_delay_now seconds
	/// remain, with mBusStart computing the rate on the first frame. Example: bus_volume 1, group
	/// volume 0.4 and bus_delay_now 0.5 give 1.2 per second, so the level reaches 0.4 after half a
	/// second and is clamped there in either direction.
	/// </summary>
	private void mBusGroupStart(){
		if (this.bus_group != this.bus_return && this.bus_group != 0 && !this.list_change_flag) {
			if (this.bus_delay_now > 0) {
				mBusStart ();
				this.bus_volume -= this.bus_resume_volume_now * Time.deltaTime;
				if (this.bus_resume_volume_now > 0 && this.bus_volume < this.bus_resume_now ||
					this.bus_resume_volume_now < 0 && this.bus_volume > this.bus_resume_now) {
					this.bus_volume = this.bus_resume_now;
					mVolume (1);
				} else {
					mVolume (1);
				}
				this.bus_delay_now -= Time.deltaTime;
			} 
		}
	}

	/// <summary>
	/// Returns this manager's own observer, or tmp_observer if none matches. While a bus transition
	/// is active it also flags every other registered manager to resume.
	/// </summary>
	private AudioObserver mBusResume(AudioSubject audioSubject, AudioObserver tmp_observer){
		foreach (AudioObserver observer in observers) {
			if (observer.AudioManager == this) {
				tmp_observer = observer;
			} else if (this.bus_group != this.bus_return && this.bus_group != 0 && this.bus_return != 0) {
				observer.AudioManager.BusResumeFlag = true;
			}
		}
		return tmp_observer;
	}

	private void mBusStart(){
		// Runs once each time BusStartFlag is set. It snapshots the shared current and past group
		// volume tables, then fixes both ramp rates and targets for the entry indexed by bus.
		if (bus_start_flag == true) {
			AudioBusGroups audioBusGroups = TSingleton<AudioBusGroups>.Singleton;
			bus_volume_group_now = new float[audioBusGroups.BusVolumeGroupNow.Length];
			bus_volume_group_past = new float[audioBusGroups.BusVolumeGroupPast.Length];
			for (int i = 0; i < audioBusGroups.BusVolumeGroupNow.Length; i++) {
				this.bus_volume_group_now [i] = audioBusGroups.BusVolumeGroupNow [i];
				this.bus_volume_group_past [i] = audioBusGroups.BusVolumeGroupPast [i];
			}
			this.bus_resume_volume_now =  (bus_volume - bus_volume_group_now [bus]) / this.bus_delay_now;
			this.bus_resume_volume_past = (bus_volume_group_now[bus] - bus_volume_group_past [bus]) / this.bus_delay_past;
			this.bus_resume_now = bus_volume_group_now [bus];
			this.bus_resume_past =  bus_volume_group_past [bus];
			bus_start_flag = false;
		}
	}

	private void mBusStartFlag(){
		// Pushes the transition and the shared group delays to every registered manager, this one
		// included once attached, and re-arms their rate snapshot.
		if (this.bus_group != this.bus_return && this.bus_group != 0) {
			AudioBusGroups audioBusGroups = TSingleton<AudioBusGroups>.Singleton;
			foreach (AudioObserver observer in observers) {
				observer.AudioManager.BusStartFlag = true;
				observer.AudioManager.BusGroup = this.bus_group;
				observer.AudioManager.BusReturn = this.bus_return;
				observer.AudioManager.BusDelayPast = audioBusGroups.BusDelayPast;
				observer.AudioManager.BusDelayNow = audioBusGroups.BusDelayNow;
			}
		} 
	}

	private void mDelay(){
		// Type -6 plays at once because its wait already happened in the coroutine. A negative
		// delay is used by magnitude, so -1.5 and 1.5 both delay 1.5 seconds.
		if (delay == 0 || this.type [0] == -6) {
			audioSource.Play ();
		} else {
			audioSource.PlayDelayed (Mathf.Abs (delay));
		}
	}

	private void mDelayByYield(){
		// For music with first type -6, at most one coroutine starts per arming, because the flag
		// is cleared here and again when the coroutine fires; audioSet re-arms it. Other entries
		// whose first type is -6 are not started here.
		if (rule == "music" && type [0] == -6) {
			if (delay_yield_flag) {
				StartCoroutine (mDelayByYield (delay));
				delay_yield_flag = !delay_yield_flag;
			}
		} else if (this.type [0] != -6) {
			mDelay ();
		}
	}

	private IEnumerator mDelayByYield(float delay){
		yield return new WaitForSeconds (delay);
		mDelay ();
		delay_yield_flag = false;
	}

	private void mDestroy(){
		// The placeholder observer is replaced by this manager's own if it is registered, and
		// Detach then removes it. When bus_return is nonzero, the shared bus group is set back to
		// it and its table recomputed before this GameObject is destroyed.
		AudioObserver tmp_observer = new AudioObserver ();
		tmp_observer = mBusResume (audioSubject, tmp_observer);
		if (this.bus_return != 0) {
			AudioBusGroups audioBusGroups = TSingleton<AudioBusGroups>.Singleton;
			audioBusGroups.BusGroup = this.bus_return;
			audioBusGroups.busGroupTableNow (audioBusGroups.BusGroup);
		}
		audioSubject.Detach (tmp_observer);
		Destroy (gameObject);
	}

	public void mDestroyisNotPlaying(){
		// Sfx ends once its source stops. Music ends here only with loop -1, whose source loops
		// natively until stopped; other music ends through the list flags.
		if (!audioSource.isPlaying && rule == "sfx" ||
		    !audioSource.isPlaying && rule == "music" && loop == -1) {
			mDestroy ();
		}
	}

	private void mDestroyObserver(AudioObserver audioObserver){
		// Stores the observer that musicFadeOut detaches when the fade-out completes.
		this.destroyObserver = audioObserver;
	}

	private void mDestroyList(){
		// Ends a music list once mMusicListLoop has marked its last play-once entry as finished
		// and the source has stopped.
		if (!audioSource.isPlaying && list_isstop_flag) {
			mDestroy ();
		} 
	}

	private void mFile(){
		// Loads the clip by file name through the RAudio singleton and assigns it without playing;
		// playback starts in mDelay. The log names the file when no source was selected.
		this.clip = TSingleton<ClientCore.RAudio>.Singleton.Load (string.Empty, file);
		if (audioSource == null) {
			Debug.Log ("audioSource is null " + file);
		}
		this.audioSource.clip = this.clip;
	}

	private void mGlobalVolume(){
		// Setting GlobalMusicFlag or GlobalSfxflag from outside requests one volume refresh, which
		// rereads the on/off settings in mVolume.
		if (global_music_flag || global_sfx_flag) {
			mVolume (1);
			global_music_flag = false;
			global_sfx_flag = false;
		}
	}

	private void mLimitedUpdate(){
		if (this.limited > 0) {
			// Converts frame time to milliseconds and truncates. With 0.016 second frames, a limit
			// of 200 drops by 16 per frame and reaches zero or below after 13 frames.
			this.limited -= (int)(Time.deltaTime * 1000);
		}
	}

	private void mLoop(){
		if (this.loop == -1) {
			this.audioSource.loop = true;
		} 

		// A single-entry music list with a play-once type sets list_stop_flag so it ends after
		// playing. Other single entries loop natively. Multi-entry lists and sfx do not loop, so
		// mMusicListLoop can advance when the source stops.
		if(this.loop == 0){
			if(this.rule == "music" && this.fileList.Count == 1 ) {
				if(this.type [0] == 0 || this.type [0] == -3){
					this.list_stop_flag = true;
					this.audioSource.loop = false;
				}else{
					this.audioSource.loop = true;
				}
			}else{
				this.audioSource.loop = false;
			}
		}

		if (this.loop > 0) {
			this.audioSource.loop = true;
		}
	}
		
	private void mMusicListLoop(){
		// Acts only after music stops, and never for loop -1.
		if (!audioSource.isPlaying && this.rule == "music" && this.loop != -1) {
			if (this.fileList.Count == 1) {

				// The first time a play-once single entry stops without list_stop_flag, it is
				// reloaded and played once more. The next stop sets list_isstop_flag, and
				// mDestroyList ends the manager on the following frame.
				if (this.type [0] == 0 || this.type [0] == -3) {
					if (list_stop_flag) {
						this.list_isstop_flag = true;	
					} else {
						// While list_change_flag was set, fades and bus ramps were paused. The
						// change is applied at this advance by re-rolling pitch, pushing the bus
						// transition and restarting the fade-in.
						if (list_change_flag) {
							mPitch ();
							mBusStartFlag ();
							list_change_flag = false;
							music_fade_in_flag = true;
	    					music_fade_in_start_flag = true;
						} 
						this.file = fileList [0];
						mFile ();

						if (audioSource.isActiveAndEnabled) {
							mDelayByYield ();
						}
						list_stop_flag = true;
					}
				} else {
					// Other single entries restart from index 0 and loop natively when the type is
					// -4 or -5.
					this.list_num = 0;
					this.file = fileList [list_num];
					if (type [list_num] == -5 || type [list_num] == -4) {
	    				audioSource.loop = true;
					}

					if (list_change_flag) {
						mPitch ();
						mBusStartFlag ();
						list_change_flag = false;
						music_fade_in_flag = true;
    					music_fade_in_start_flag = true;
					}
					mFile ();
					if (audioSource.isActiveAndEnabled) {
			
						mDelayByYield ();
					}
				}
			} else if (this.fileList.Count > 1 && this.time > 0.1f) {
				// The time guard requires 0.1 seconds since the last advance, since time is reset
				// below. The entry at list_num is played, removed first if it plays once, and
				// list_num moves to the next entry, wrapping to 0. Example: [A(-4), B(0), C(-4)]
				// with list_num 1 plays B, leaves [A, C] and sets list_num to 1, so C plays next.
				this.file = fileList [list_num];
				if (type [list_num] == 0 || type [list_num] == -3) {
					this.fileList.RemoveAt (list_num);
					this.type.RemoveAt (list_num);
					this.list_num--; 
				}
				this.list_num++;
				if (this.list_num >= this.fileList.Count) {
					this.list_num = 0;
				}

				if (list_change_flag) {
					mPitch ();
					mBusStartFlag ();
					list_change_flag = false;
					music_fade_in_flag = true;
	    			music_fade_in_start_flag = true;
				}
				mFile ();
				if (audioSource.isActiveAndEnabled) {
					mDelayByYield ();
				}
				time = 0f;
			}
		}
	}

	private void mPitch(){
		// Only sfx gets a pitch. It is fixed when min equals max, otherwise drawn from GetRandom
		// between them on each call.
		if (this.rule == "sfx") {
			if (pitch_min == pitch_max) {
				this.pitch = pitch_max;
			} else {
				this.pitch = ToolsFunctions.GetRandom (pitch_min, pitch_max);
			}
			this.audioSource.pitch = this.pitch;
		}
	}

	public void mSetLoopAndListNum(){
		// Lets the current clip end and makes the list restart from its first entry.
		this.audioSource.loop = false;
		this.list_num = 0;
	}

	private void musicFadeIn(){
		if (this.music_fade_in_flag && this.rule == "music" && !this.list_change_flag) {
			// The rate is fixed on the first frame, taking the current volume to the target:
			// volume 0.8 from 0 over 2 seconds gives 0.4 per second. The countdown then ends with
			// mVolume(1), which sets the exact target.
			if (this.music_fade_in_start_flag) { 
				this.music_fade_in_rate = (this.volume - this.audioSource.volume) / this.music_fade_in;
				this.music_fade_in_temp = this.audioSource.volume;
				this.music_fade_in_start_flag = false;
			}
			if(this.music_fade_in > 0){
				this.music_fade_in_temp += this.music_fade_in_rate * Time.deltaTime;
				mVolume (2);
				this.music_fade_in -= Time.deltaTime;
			}else {
				mVolume (1);
				this.music_fade_in_flag = false;
			}
		}
	}

	private void musicFadeOut(){
		if (this.music_fade_out_flag && this.rule == "music" && !this.list_change_flag) {
			// The rate takes the current volume to zero over music_fade_out seconds.
			if (this.music_fade_out_start_flag) {
				this.music_fade_out_rate = this.audioSource.volume / this.music_fade_out;
				this.music_fade_out_temp = this.audioSource.volume;

				this.music_fade_out_start_flag = false;
			}
			if(this.music_fade_out > 0){
				this.music_fade_out_temp -= this.music_fade_out_rate * Time.deltaTime;
				mVolume (3);
				this.music_fade_out -= Time.deltaTime;
			}else {
				mVolume (1);
				// Detaches the observer stored by mDestroyObserver, which the replacing manager
				// supplied.
				audioSubject.Detach (this.destroyObserver);
				this.music_fade_out_flag = false;
				Destroy (gameObject);
			}
		}
	}

	private void mVolume(int mode){
		// The settings switch gives a factor of 0 or 1, so muting keeps the manager alive at zero
		// volume.
		float global_flag_volume = 1f;

		switch(this.rule){
			case "music" :	if(ClientCore.GameRecord.System.IsMusicOn()){
								global_flag_volume = 1f;
							}else{
								global_flag_volume = 0f;
							}
							break;
					
			case "sfx" : 	if(ClientCore.GameRecord.System.IsEffectMusicOn()){
								global_flag_volume = 1f;
							}else{
								global_flag_volume = 0f;
							}
							// Sfx re-rolls its volume between min and max on every call, so bus
							// ramps and global refreshes change it each time.
							if (volume_min == volume_max) {
								this.volume = this.volume_max;
							} else {
								this.volume = ClientCore.ToolsFunctions.GetRandom (volume_min, volume_max);
							}
							break;
			default:	break;
		}

		// Mode 1 applies the target volume, 2 the fade-in level and 3 the fade-out level, each
		// multiplied by the settings factor and bus_volume. Other modes change nothing.
		switch(mode){
			case 1: this.audioSource.volume = global_flag_volume * this.volume * this.bus_volume;
					break;
			case 2: this.audioSource.volume = global_flag_volume * this.music_fade_in_temp * this.bus_volume;
					break;
			case 3: this.audioSource.volume = global_flag_volume * this.music_fade_out_temp * this.bus_volume;
					break;
			default:break;
		}
	}

	private void Update () {
		// time only gates list advances in mMusicListLoop.
		this.time += Time.deltaTime;

		mLimitedUpdate ();

		// Order matters: fades and bus ramps adjust volume before the list checks, and
		// mDestroyList runs before mMusicListLoop so a list marked stopped ends on the next frame.
		// Destroy takes effect at the end of the frame, so later steps still run after it is
		// requested.
		musicFadeOut ();
		musicFadeIn ();

		mBusGroupStart ();
		mBusGroupResume ();

		mDestroyList ();
		mMusicListLoop ();

		mGlobalVolume ();

		mDestroyisNotPlaying ();
	}

	public int Action {
		get { return action; }
		set { action = value; }
	}

	public AudioSource AudioSource {
		get{ return audioSource; }
	}
		
	public int Bus {
	get { return bus; }
	set { bus = value; }
	}

	public float BusDelayLastNow {
		get { return bus_delay_last_now; }
		set { bus_delay_last_now = value; }
	}

	public float BusDelayLastPast {
		get { return bus_delay_last_past; }
		set { bus_delay_last_past = value; }
	}

	public float BusDelayNow {
		get { return bus_delay_now; }
		set { bus_delay_now = value; }
	}

	public float BusDelayPast {
		get { return bus_delay_past; }
		set { bus_delay_past = value; }
	}

	public int BusGroup {
		get { return bus_group; }
		set { bus_group = value; }
	}

	public bool BusResumeFlag {
		get { return bus_resume_flag; }
		set { bus_resume_flag = value; }
	}

	public float BusResumeNow {
		get { return bus_resume_now; }
		set { bus_resume_now = value; }
	}

	public float BusResumePast {
		get { return bus_resume_past; }
		set { bus_resume_past = value; }
	}

	public float BusResumeVolumeNow {
		get { return bus_resume_volume_now; }
		set { bus_resume_volume_now = value; }
	}

	public float BusResumeVolumePast {
		get { return bus_resume_volume_past; }
		set { bus_resume_volume_past = value; }
	}


	public int BusReturn {
		get { return bus_return; }
		set { bus_return = value; }
	}

	public bool BusStartFlag {
		get { return bus_start_flag; }
		set { bus_start_flag = value; }
	}

	public float BusVolume {
		get { return bus_volume; }
		set { bus_volume = value; }
	}

	public float[] BusVolumeGroupNow {
		get { return bus_volume_group_now; }
		set { bus_volume_group_now = value; }
	}

	public float[] BusVolumeGroupPast {
		get { return bus_volume_group_past; }
		set { bus_volume_group_past = value; }
	}

	public int Define {
	get { return define; }
	set { define = value; }
	}

	public float Delay {
		get { return delay; }
		set { delay = value; }
	}

	public string File {
		get { return file; }
		set { file = value; }
	}

	public List<string> FileList {
		get { return fileList; }
		set { fileList = value; }
	}

	public string[,] FileList1 {
		get { return fileList1; }
		set { fileList1 = value; }
	}

	public string[,] FileList2 {
		get { return fileList2; }
		set { fileList2 = value; }
	}

	public int Global {
		get { return global; }
		set { global = value; }
	}

	public bool GlobalMusicFlag {
		get { return global_music_flag; }
		set { global_music_flag = value; }
	}

	public bool GlobalSfxflag {
		get { return global_sfx_flag; }
		set { global_sfx_flag = value; }
	}

	public int Limited {
		get { return limited; }
		set { limited = value; }
	}

	public bool ListChangeFlag {
		get { return list_change_flag; }
		set { list_change_flag = value; }
	}

	public bool ListFirstFlag {
		get { return list_first_flag; }
		set { list_first_flag = value; }
	}

	public bool ListStopFlag {
		get { return list_stop_flag; }
		set { list_stop_flag = value; }
	}

	public int Loop {
		get { return loop; }
		set { loop = value; }
	}

	public float MusicFadeIn {
		get { return music_fade_in; }
		set { music_fade_in = value; }
	}

	public bool MusicFadeInFlag {
		get { return music_fade_in_flag; }
		set { music_fade_in_flag = value; }
	}

	public bool MusicFadeInStartFlag {
		get { return music_fade_in_start_flag; }
		set { music_fade_in_start_flag = value;	}
	}

	public float MusicFadeOut {
		get { return music_fade_out; }
		set { music_fade_out = value; }
	}

	public bool MusicFadeOutFlag {
		get { return music_fade_out_flag; }
		set { music_fade_out_flag = value; }
	}

	public bool MusicFadeOutStartFlag {
		get { return music_fade_out_start_flag; }
		set { music_fade_out_start_flag = value; }
	}

	public float PitchMax {
		get { return pitch_max; }
		set { pitch_max = value; }
	}

	public float PitchMin {
		get { return pitch_min; }
		set { pitch_min = value; }
	}

	public string Rule {
		get { return rule; }
		set { rule = value; }
	}

	public List<int> Type {
		get { return type; }
		set { type = value; }
	}

	public float Volume {
		get { return volume; }
		set { volume = value; }
	}
			
	public float VolumeMax {
		get { return volume_max; }
		set { volume_max = value; }
	}

	public float VolumeMin {
		get { return volume_min; }
		set { volume_min = value; }
	}
}
