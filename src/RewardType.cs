/// <summary>
/// The booster a reward window gives; the value indexes its item sprites. ZhaDanType (the bomb)
/// is another name for BoomType.
/// </summary>
public enum RewardType
{
    None,
    BoomType,
    ZhaDanType = BoomType,
    RainbowType,
    ZhaYaoType,
    HammerType
}
