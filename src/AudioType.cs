/// <summary>
/// Audio event ids of AudioMain.eventInit that are named in code.
/// </summary>
public static class AudioType
{
    public const int BOX_DEFRAUD = 43;
}
