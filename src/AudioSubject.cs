/*
 * Process-wide observer list for AudioManager instances, created on the first GetInstance call.
 * Double-checked locking makes concurrent first calls share one instance, and it also carries an
 * sfx name.
 */
using UnityEngine;

class AudioSubject : Subject {
    private static AudioSubject audioSubject;
	private string sfx_name = string.Empty;
	private static object _lock = new object();

    public static AudioSubject GetInstance()
    {
        if (audioSubject == null)
        {
            lock (_lock)
            {
                if (audioSubject == null)
                    audioSubject = new AudioSubject();
            }
        }
        return audioSubject;
    }

	public string SfxName {
		get { return sfx_name; }
		set { sfx_name = value; }
	}
}
