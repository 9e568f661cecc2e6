/// <summary>
/// Carries a piece and its flight index into a flying effect's completion callback.
/// </summary>
public class FlyArg
{
    public ClientCore.BasePiece piece;
    public int index;

    public FlyArg()
    {
    }
}
