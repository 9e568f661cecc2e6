namespace ClientCore
{
    /// <summary>
    /// Footprint of a hidden bear: BEAR1 the general shape, BEAR2 a square, BEAR3 a 2x3 / 3x2 block.
    /// </summary>
    public enum BEAR_TYPE
    {
        BEAR1,
        BEAR2,
        BEAR3
    }
}
