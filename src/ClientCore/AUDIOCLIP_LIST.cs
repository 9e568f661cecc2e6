namespace ClientCore
{
    /// <summary>
    /// Sound ids (SoundFile rows) of the match's item and rainbow sounds.
    /// </summary>
    public enum AUDIOCLIP_LIST
    {
        AUDIOCLIP_ADDRAINBOW = 47,
        AUDIOCLIP_RAINBOW_MOVE = 48,
        AUDIOCLIP_USESKILL = 49,
        AUDIOCLIP_LOADED_IN = 50
    }
}
