namespace ClientCore
{
    /// <summary>
    /// Sound ids (SoundFile rows) of the match's item and rainbow sounds.
    /// </summary>
    public enum AUDIOCLIP_LIST
    {
        AUDIOCLIP_ADDRAINBOW = 17,
        AUDIOCLIP_RAINBOW_MOVE = 18,
        AUDIOCLIP_USESKILL = 19,
        AUDIOCLIP_LOADED_IN = 20
    }
}
