/// <summary>
/// Where extra lives come from: the shop, a friend, the lucky wheel.
/// </summary>
public enum IncreaseStaminaSource
{
    Buy,
    Send,
    Spin
}
