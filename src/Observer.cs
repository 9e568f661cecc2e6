/// <summary>
/// Something a Subject keeps and notifies.
/// </summary>
public abstract class Observer
{
    public abstract void Update();
}
