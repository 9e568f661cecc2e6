namespace ClientCore
{
    /// <summary>
    /// Asked before a tap on board cell (x, y) is taken; false refuses it.
    /// </summary>
    public delegate bool ClientClickDeleaget(int x, int y);
}
