/// <summary>
/// What AudioManager.AudioAction does to its source.
/// </summary>
public enum AUDIO_TYPE
{
    PLAY,
    PAUSE,
    RESUME,
    STOP
}
