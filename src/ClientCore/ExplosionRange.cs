namespace ClientCore
{
    /// <summary>
    /// Bomb sizes. The values are the bomb piece ids (Constants.special_pieces index + 10), so a
    /// bomb's id casts straight to its range; the blast radius is the value minus 10.
    /// </summary>
    public enum ExplosionRange
    {
        Little = 11,
        Small = 12,
        Middle = 13,
        Large = 14
    }
}
