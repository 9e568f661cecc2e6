/// <summary>
/// One row of a weighted table (ProbConfig): the slot id, what it gives (itemId, count) and its
/// weight, the chance of being picked relative to the other rows' weights.
/// </summary>
public class ProbInfo
{
    public int id;
    public int itemId;
    public int count;
    public int weight;
}
