/*
 * Links one AudioManager to the AudioSubject list; managers find each other through it.
 */
using UnityEngine;
using ClientCore;

class AudioObserver : Observer {
	private AudioManager audioManager;

	public AudioObserver(){
	}

	public AudioObserver(AudioManager audioManager){
		this.audioManager = audioManager;
	}

	public override void Update(){
		AudioBusGroups audioBusGroups = TSingleton<AudioBusGroups>.Singleton;
		// Bus counts from 1 here, so Bus 1 reads index 0.
		audioManager.BusVolume = audioBusGroups.BusVolumeGroupNow [audioManager.Bus - 1];
	}

	public AudioManager AudioManager {
		get { return audioManager; }
		set { audioManager = value; }
	}
}
