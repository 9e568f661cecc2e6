namespace ClientCore
{
    /// <summary>
    /// The frame drawn around the board's valid cells. GridManager makes one for each level; the
    /// board's frame sprites are faded in and out by CreateManager through its _dicBorder.
    /// </summary>
    public class GridBorder
    {
    }
}
