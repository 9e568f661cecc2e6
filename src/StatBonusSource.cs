/// <summary>
/// Where a free reward of coins or items came from.
/// </summary>
public enum StatBonusSource
{
    PassLevel,
    DailyLogin,
    RotaryReward,
    Activity
}
