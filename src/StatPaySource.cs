/// <summary>
/// The store through which real money was paid.
/// </summary>
public enum StatPaySource
{
    GooglePlay
}
