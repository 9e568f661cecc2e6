namespace ClientCore
{
    /// <summary>
    /// Sorting orders of a middle piece's sprite: 6 is where middle pieces normally draw (see
    /// GuideManager), NormalAddOne draws one above, in front of a neighbour it swaps with.
    /// </summary>
    public enum PieceRenderOrder
    {
        Normal = 6,
        NormalAddOne = 7
    }
}
