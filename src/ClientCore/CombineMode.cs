namespace ClientCore
{
    /// <summary>
    /// How a level's collect goal combines its conditions: any one of them, or all.
    /// </summary>
    public enum CombineMode
    {
        Or,
        And
    }
}
