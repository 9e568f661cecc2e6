/*
 * Spreads black and white chocolate pieces on the match board onto one neighbouring cell at a
 * time. init reads layer 1 of the level config to set haveBlackChoc and haveWhiteChoc, and
 * clearVars sets both crushed flags to false. While its chocolate is absent or its crushed flag is
 * true, checkBlackChoc or checkWhiteChoc does nothing. Otherwise it gathers the cells topped by
 * that chocolate, and getNormalGrids turns them into candidate neighbours keyed by direction
 * index. The apply method then picks one of those cells at random and swaps in a new chocolate
 * piece when the split effect ends. Each check sets its crushed flag afterwards, so each chocolate
 * spreads at most once until clearVars runs again.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using ClientCore.MatchGame.Piece;

namespace ClientCore
{
    public class ChocManager
    {
        /// <summary>
        /// Only ever set to true, by init from the level config or by InitJellyMachine from the
        /// board, and checkBlackChoc spreads nothing while it is false.
        /// </summary>
        bool haveBlackChoc = false;
        bool haveWhiteChoc = false;
        /// <summary>
        /// True from the start of a black chocolate split effect until its completion callback
        /// places the new piece, and exposed read-only through isBlackChoc.
        /// </summary>
        bool _isBlackChoc = false;
        public bool isBlackChoc
        {
            get { return _isBlackChoc;}
        }

        /// <summary>
        /// Starts true, but the constructor's init call clears it through clearVars, and
        /// checkBlackChoc sets it back to true after each check that gets past its early return.
        /// </summary>
        public bool haveBlackChocCrushed = true;//是否开局消耗过巧克力类型

        public bool haveWhiteChocCrushed = true;//白巧

        /// <summary>
        /// Rotations for the split effect, indexed by the same direction index as directions, so
        /// entry 0 pairs the left step (-1, 0) with a 180 degree turn about y.
        /// </summary>
        Vector3[] animation_direction = new Vector3[] {
            new Vector3(0, 180, 0),
            new Vector3(0, 0, 90),
            new Vector3(0, 0, 0),
            new Vector3(0, 0, 270),
        };

        /// <summary>
        /// Neighbour offsets; getNormalGrids stores the index used to reach a cell, and the apply
        /// methods use it to choose the effect rotation and, for white chocolate, the cell the
        /// effect starts from.
        /// </summary>
        Point[] directions = new Point[] {
            new Point(-1, 0),
            new Point(0, 1),
            new Point(1, 0),
            new Point(0, -1),
        };

        public ChocManager()
        {
            init();
        }

        /// <summary>
        /// Picks the spread target from normalList first and falls back to specialList only when
        /// normalList is empty; when both are empty nothing is spawned.
        /// </summary>
        void applyBlackChocToRandomGrid(Dictionary<Grid, int> normalList, Dictionary<Grid, int> specialList)
        {
            Grid target = null;
            int index = 0;
            if (normalList.Count > 0)
            {
                var it = normalList.GetEnumerator();
                int pick = ToolsFunctions.GetRandom(0, normalList.Count);
                // Advances the enumerator pick + 1 times so the entry at position pick is kept,
                // e.g. pick 2 over four entries keeps the third; if MoveNext runs out, the last
                // entry read stays selected.
                for (int i = 0; i <= pick; i++)
                {
                    if (it.MoveNext())
                    {
                        var current = it.Current;
                        target = current.Key;
                        index = it.Current.Value;
                    }
                }
            }

            if (target == null && specialList.Count > 0)
            {
                var it2 = specialList.GetEnumerator();
                int pick = ToolsFunctions.GetRandom(0, specialList.Count);
                for (int i = 0; i <= pick; i++)
                {
                    if (it2.MoveNext())
                    {
                        var current = it2.Current;
                        target = current.Key;
                        index = it2.Current.Value;
                    }
                }
            }

            if (target != null)
            {
                // Set before the effect starts and cleared inside its callback, so isBlackChoc
                // stays true for the whole animation.
                _isBlackChoc = true;
                EffectManager.playChocolateSplitEffect(Common.getPiecePosition(target.x, target.y), animation_direction[index],
                delegate()
                    {
                        // The callback runs after the effect, so whatever occupies the target at
                        // that moment is destroyed and replaced by a blackchoc piece created from
                        // config.
                        if (target.middlePiece != null)
                        {
                            UnityEngine.Object.Destroy(target.middlePiece.getGameObject());
                        }

                        target.middlePiece = PieceCreater.createPieceByConfigName("blackchoc", target.x, target.y);
                        _isBlackChoc = false;
                    });
            }
        }

        /// <summary>
        /// Works like applyBlackChocToRandomGrid but places whitechoc_1, and separately may restore
        /// one existing white chocolate that is down to hp 1.
        /// </summary>
        void applyWhiteChocToRandomGrid(Dictionary<Grid, int> normalList, Dictionary<Grid, int> specialList, List<Grid> secondList)
        {
            Grid target = null;
            int index = 0;
            if (normalList.Count > 0)
            {
                var it = normalList.GetEnumerator();
                int pick = ToolsFunctions.GetRandom(0, normalList.Count);
                for (int i = 0; i <= pick; i++)
                {
                    if (it.MoveNext())
                    {
                        var current = it.Current;
                        target = current.Key;
                        index = it.Current.Value;
                    }
                }
            }

            if (target == null && specialList.Count > 0)
            {
                var it2 = specialList.GetEnumerator();
                int pick = ToolsFunctions.GetRandom(0, specialList.Count);
                for (int i = 0; i <= pick; i++)
                {
                    if (it2.MoveNext())
                    {
                        var current = it2.Current;
                        target = current.Key;
                        index = it2.Current.Value;
                    }
                }
            }

            if (target != null)
            {
                // The target was reached as source + directions[index], so subtracting the offset
                // starts the effect on the chocolate cell it spreads from; e.g. index 2 (1, 0)
                // with target (4, 3) starts at (3, 3).
                EffectManager.playWhitechocSplitEffect(Common.getPiecePosition(target.x - directions[index].x, target.y - directions[index].y), animation_direction[index],
                delegate()
                    {
                        if (target.middlePiece != null)
                        {
                            UnityEngine.Object.Destroy(target.middlePiece.getGameObject());
                        }

                        target.middlePiece = PieceCreater.createPieceByConfigName("whitechoc_1", target.x, target.y);
                    });
            }

            // Runs even when no neighbour was found: one random hp-1 white chocolate whose middle
            // piece is named whitechoc is raised back to hp 2 and redrawn.
            if (secondList.Count > 0)
            {
                var index2 = ToolsFunctions.GetRandom(0, secondList.Count);
                if (secondList[index2].middlePiece.name == "whitechoc")
                {
                    secondList[index2].middlePiece.hp = 2;
                    ((Whitechoc)secondList[index2].middlePiece).refreshPiece();
                }
            }
        }

        //1.地图上有黑巧盘子
        //2.没有盘子可消除
        public void HaveChocAndJellymachine()
        {
            // Shows the NoTarget popup when the level still has blackchoc target value left but no
            // middle piece on the board has the blackchoc or jellymachine color; checkBlackChoc
            // calls this whenever it returns early.
            List<string> list = new List<string>();

            //有黑巧和机器的时候
            var it = GridManager.instance.targetManager.targetsDic.GetEnumerator();
            while (it.MoveNext())
            {
                list.Add(it.Current.Key);
            }

            if (list.Contains("blackchoc") && GridManager.Instance().targetManager.GetTargetNum("blackchoc").leftValue>0)
            {
                List<BasePiece> list_piece = new List<BasePiece>();
                for (int x = 0; x < Global.GRID_WIDTH; x++)
                {
                    for (int y = 0; y < Global.GRID_HEIGHT; y++)
                    {
                        if (GridManager.instance.m_grids[x, y].middlePiece != null)
                        {
                            if (GridManager.instance.m_grids[x, y].middlePiece.pieceColor == "blackchoc" || GridManager.instance.m_grids[x, y].middlePiece.pieceColor == "jellymachine")
                            {
                                list_piece.Add(GridManager.instance.m_grids[x, y].middlePiece);
                            }
                        }
                    }
                }

                if (list_piece.Count == 0)
                {
                    TSingleton<UIManager>.Singleton.ShowWindow("NoTarget", new UnityEngine.Object[0], UILayer.Popup, null);
                }
            }
        }

        public bool checkBlackChoc()
        {
            // Returns false without spreading when the level has no black chocolate or a check
            // already ran since clearVars.
            if (!haveBlackChoc || haveBlackChocCrushed)
            {
                HaveChocAndJellymachine();
                return false;
            }

            List<Grid> list = new List<Grid>();

            GridManager grids = GridManager.Instance();

            for (int x = 0; x < Global.GRID_WIDTH; x++)
            {
                for (int y = 0; y < Global.GRID_HEIGHT; y++)
                {
                    // Only cells whose topmost piece is blackchoc and whose middle piece object is
                    // active in the hierarchy count as spread sources.
                    if (grids.m_grids[x, y].getHighestPiece() != null && grids.m_grids[x, y].getHighestPiece().name == "blackchoc" && grids.m_grids[x, y].middlePiece.getGameObject().activeInHierarchy)
                    {
                        list.Add(grids.m_grids[x, y]);
                    }
                }
            }

            // Both calls add empty valid neighbours, so an empty cell is picked from normalList
            // before any special piece is considered.
            var normalList = getNormalGrids(list, false);
            var specialList = getNormalGrids(list, true);

            applyBlackChocToRandomGrid(normalList, specialList);
            // Set even when no target was found, so true means a check ran, not that chocolate
            // actually spread.
            haveBlackChocCrushed = true;
            return true;
        }

        public bool checkWhiteChoc()
        {
            if (!haveWhiteChoc || haveWhiteChocCrushed)
            {
                return false;
            }

            List<Grid> list = new List<Grid>();
            List<Grid> secondList = new List<Grid>();

            GridManager grids = GridManager.Instance();

            for (int x = 0; x < Global.GRID_WIDTH; x++)
            {
                for (int y = 0; y < Global.GRID_HEIGHT; y++)
                {
                    // Cells holding an hp-1 white chocolate are also kept in secondList for the
                    // restore step in applyWhiteChocToRandomGrid.
                    if (grids.m_grids[x, y].getHighestPiece() != null && grids.m_grids[x, y].getHighestPiece().name == "whitechoc")
                    {
                        list.Add(grids.m_grids[x, y]);
                        if (grids.m_grids[x, y].getHighestPiece().hp == 1)
                        {
                            secondList.Add(grids.m_grids[x, y]);
                        }
                    }
                }
            }

            var normalList = getNormalGrids(list, false);
            var specialList = getNormalGrids(list, true);

            applyWhiteChocToRandomGrid(normalList, specialList, secondList);
            haveWhiteChocCrushed = true;
            return true;
        }

        public void clearVars()
        {
            haveBlackChocCrushed = false;
            haveWhiteChocCrushed = false;
        }

        /// <summary>
        /// Builds candidate neighbours of the given chocolate cells, mapping each to the direction
        /// index it was first reached by. With isSpecial false a neighbour qualifies when its top
        /// piece is named normal, with true when Common.isStringASpecial accepts it, and either way
        /// its middle piece object must be active. A valid neighbour with no piece at all is always
        /// added.
        /// </summary>
        Dictionary<Grid, int> getNormalGrids(List<Grid> list, bool isSpecial)
        {
            Dictionary<Grid, int> result = new Dictionary<Grid, int>();

            GridManager grids = GridManager.Instance();
            for (int i = 0; i < list.Count; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    Point newPos = new Point(list[i].x + directions[j].x, list[i].y + directions[j].y);
                    // ContainsKey keeps the first direction found when two chocolate cells share a
                    // neighbour.
                    if (grids.getLevelConfig().isValid(newPos.x, newPos.y) && !result.ContainsKey(grids.m_grids[newPos.x, newPos.y]))
                    {
                        if (grids.m_grids[newPos.x, newPos.y].getHighestPiece() != null)
                        {
                            if ((isSpecial ? Common.isStringASpecial(grids.m_grids[newPos.x, newPos.y].getHighestPiece().name) : grids.m_grids[newPos.x, newPos.y].getHighestPiece().name == "normal")
                                    && grids.m_grids[newPos.x, newPos.y].middlePiece.getGameObject().activeInHierarchy)
                                result.Add(grids.m_grids[newPos.x, newPos.y], j);
                        }
                        else
                        {
                            result.Add(grids.m_grids[newPos.x, newPos.y], j);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Clears the crushed flags, then sets haveBlackChoc or haveWhiteChoc when layer 1 of the
        /// level config holds blackchoc, whitechoc_1 or whitechoc_2 anywhere; flags already true
        /// are never reset here.
        /// </summary>
        public void init()
        {
            clearVars();
            GridManager grids = GridManager.Instance();
            for (int x = 0; x < Global.GRID_WIDTH; x++)
            {
                for (int y = 0; y < Global.GRID_HEIGHT; y++)
                {
                    if (grids.getLevelConfig().getPieceForLayer(1, x, y) == "blackchoc")
                    {
                        haveBlackChoc = true;
                    }
                    if (grids.getLevelConfig().getPieceForLayer(1, x, y) == "whitechoc_1" || grids.getLevelConfig().getPieceForLayer(1, x, y) == "whitechoc_2")
                    {
                        haveWhiteChoc = true;
                    }
                }
            }
        }

        /// <summary>
        /// Like init for black chocolate only, but reads the topmost pieces currently on the board
        /// instead of the level config.
        /// </summary>
        public void InitJellyMachine()
        {
            clearVars();

            GridManager grids = GridManager.Instance();

            for (int x = 0; x < Global.GRID_WIDTH; x++)
            {
                for (int y = 0; y < Global.GRID_HEIGHT; y++)
                {
                    if (grids.m_grids[x, y].getHighestPiece() != null && (grids.m_grids[x, y].getHighestPiece().name == "blackchoc" ))
                    {
                        haveBlackChoc = true;
                    }
                }
            }
        }
    }
}
