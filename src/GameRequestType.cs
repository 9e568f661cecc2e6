/// <summary>
/// The server commands; the name in lower case is the command sent ("checkgivelife").
/// </summary>
public enum GameRequestType
{
    Login,
    SaveData,
    SendLife,
    RequestLife,
    TakeLife,
    CheckGiveLife,
    CheckRequestLife
}
