using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A weighted table read from a text asset: tab-separated, the first line the column names
/// (id, itemId, count, weight), one row a line, kept in file order.
/// </summary>
public class ProbConfig
{
    public List<ProbInfo> probInfos = new List<ProbInfo>();

    private int _totalWeight;

    public ProbConfig(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            Debug.LogError("ProbConfig: no table " + path);
            return;
        }
        string[] lines = asset.text.Replace("\r", string.Empty).Split('\n');
        // The first line holds the column names.
        for (int i = 1; i < lines.Length; i++)
        {
            if (lines[i].Trim().Length == 0)
            {
                continue;
            }
            string[] cells = lines[i].Split('\t');
            if (cells.Length < 4)
            {
                Debug.LogError("ProbConfig: bad row in " + path + ": " + lines[i]);
                continue;
            }
            ProbInfo info = new ProbInfo();
            int.TryParse(cells[0].Trim(), out info.id);
            int.TryParse(cells[1].Trim(), out info.itemId);
            int.TryParse(cells[2].Trim(), out info.count);
            int.TryParse(cells[3].Trim(), out info.weight);
            if (info.weight < 0)
            {
                info.weight = 0;
            }
            probInfos.Add(info);
            _totalWeight += info.weight;
        }
    }

    /// <summary>
    /// Picks a row with a chance of its weight over the sum of the weights; null if no row has any
    /// weight.
    /// </summary>
    public ProbInfo GetItem()
    {
        if (_totalWeight <= 0)
        {
            return null;
        }
        int roll = Random.Range(0, _totalWeight);
        for (int i = 0; i < probInfos.Count; i++)
        {
            roll -= probInfos[i].weight;
            if (roll < 0)
            {
                return probInfos[i];
            }
        }
        return null;
    }
}
