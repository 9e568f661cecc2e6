/// <summary>
/// Keys of an analytics event's attributes; providers send the lowercased name.
/// </summary>
public enum StatEventParam
{
    Default,
    Level,
    Item_Id,
    Buy_Count,
    Day_Count,
    Result_Type,
    Share_Success
}
