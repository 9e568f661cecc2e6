/// <summary>
/// Sound ids of the SoundFile table that are named in code.
/// </summary>
public static class EFFECT
{
    public const int XIAOHAOTILIZHI = 41;
}
