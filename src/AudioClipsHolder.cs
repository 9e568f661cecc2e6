/*
 * Indexes the Inspector-assigned clips by asset name at Start so they can be looked up by name.
 * Lookups made before Start, or for unknown names, return null.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioClipsHolder : MonoBehaviour
{
	public List<AudioClip> soundList = new List<AudioClip> ();
	private Dictionary<string, AudioClip> _audioPool;

	void Start ()
	{
		_audioPool = new Dictionary<string, AudioClip> ();
		for (int i = 0; i < soundList.Count; i++) {
			if (soundList [i] != null) {
				// Null slots are skipped. Two clips with the same name make Add throw.
				_audioPool.Add (soundList [i].name, soundList [i]);
			}
		}
	}

	public AudioClip TryGetAudioClip (string name)
	{
		if (_audioPool == null) {
			return null;
		} else {
			AudioClip clip = null;
			if (_audioPool.TryGetValue (name, out clip)) {
				return clip;
			}
			return null;
		}
	}
}
