namespace ClientCore
{
    /// <summary>
    /// Asked before the piece at board cell (x, y) is swapped in direction dir; false refuses it.
    /// </summary>
    public delegate bool ClientDragDelegate(int x, int y, Point dir);
}
