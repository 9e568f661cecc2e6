// The player example: the board of the game scene as text, one line per row, top row first. Each
// cell is a short name of its highest piece: the colour initial (r y b g p o), the first letter
// of any other piece in capitals, "." for an empty cell, "#" for no cell. Then the steps left, the
// score and the goals.
using System.Collections.Generic;
using System.Text;
using ClientCore;

public static class BoardText
{
    public static string Describe()
    {
        GridManager manager = GridManager.instance;
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "GameScene" || manager == null || manager.m_grids == null || manager.level == null || manager.main == null || !manager.main.boardCreated)
        {
            return string.Empty;
        }
        Level level = manager.level;
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("[board]");
        for (int y = level.getRow() - 1; y >= 0; y--)
        {
            StringBuilder line = new StringBuilder();
            for (int x = 0; x < level.getColumn(); x++)
            {
                if (!level.isValid(x, y))
                {
                    line.Append('#');
                    continue;
                }
                line.Append(ShortName(manager.m_grids[x, y].getHighestPiece()));
            }
            string text = line.ToString().Trim('#');
            if (text.Length > 0)
            {
                sb.AppendLine("  " + y + " " + line.ToString());
            }
        }
        UnityEngine.Vector3 origin = Common.getPiecePosition(0, 0);
        sb.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture,
            "  rows numbered by y, columns x from 0; cell (0,0) at world ({0:0.##}, {1:0.##}), {2:0.##} a cell", origin.x, origin.y, Constants.gap));
        TargetManager targets = manager.targetManager;
        if (targets != null)
        {
            sb.AppendLine("  steps: " + targets.getStep() + "  score: " + targets.getScore());
            List<string> goals = new List<string>();
            foreach (KeyValuePair<string, TargetNum> goal in targets.targetsDic)
            {
                goals.Add(goal.Key + " " + goal.Value.leftValue);
            }
            if (goals.Count > 0)
            {
                sb.AppendLine("  goals left: " + string.Join(", ", goals));
            }
        }
        return sb.ToString();
    }

    public static char ShortName(BasePiece piece)
    {
        if (piece == null)
        {
            return '.';
        }
        string name = piece.pieceColor;
        if (!string.IsNullOrEmpty(name) && Common.isStringAColor(name))
        {
            return name[0];
        }
        if (string.IsNullOrEmpty(name))
        {
            name = piece.name;
        }
        return string.IsNullOrEmpty(name) ? '?' : char.ToUpperInvariant(name[0]);
    }
}
