/// <summary>
/// Operation ids passed to StatManager.OperateEvent as ints.
/// </summary>
public enum UMengOperation
{
    BackstageLight = 1,
    FinishGuide = 2
}
