using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// The frame drawn around the board's valid cells. GridManager makes one for each level; the
    /// board's frame sprites are faded in and out by CreateManager through its _dicBorder.
    /// </summary>
    public class GridBorder
    {
        /// <summary>
        /// Sides left, up, right, down; side k is drawn turned by 90 * k degrees.
        /// </summary>
        Point[] directions = { new Point(-1, 0), new Point(0, 1), new Point(1, 0), new Point(0, -1) };

        /// <summary>
        /// Puts a frame piece on every side of a valid cell that faces no valid cell, and lists
        /// each cell's pieces in _dicBorder.
        /// </summary>
        public void createBorder()
        {
            GridManager manager = GridManager.Instance();
            Dictionary<Vector2, List<SpriteRenderer>> dicBorder = manager.createManager._dicBorder;
            dicBorder.Clear();
            for (int i = 0; i < manager.level.getColumn(); i++)
            {
                for (int j = 0; j < manager.level.getRow(); j++)
                {
                    if (!manager.level.isValid(i, j))
                    {
                        continue;
                    }
                    for (int k = 0; k < 4; k++)
                    {
                        if (manager.level.isValid(i + directions[k].x, j + directions[k].y))
                        {
                            continue;
                        }
                        GameObject border = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "game_elementgrid_border");
                        border.transform.SetParent(GameObject.Find("board/grids").transform);
                        border.transform.position = Common.getGridPosition(i, j) + new Vector3(directions[k].x, directions[k].y, 0) * (Constants.gap / 2f);
                        border.transform.rotation = Quaternion.Euler(0, 0, 90 * k);
                        Vector2 pos = new Vector2(i, j);
                        if (!dicBorder.ContainsKey(pos))
                        {
                            dicBorder.Add(pos, new List<SpriteRenderer>());
                        }
                        dicBorder[pos].Add(border.GetComponent<SpriteRenderer>());
                    }
                }
            }
        }
    }
}
