/*
 * Finds groups of three or more matching pieces and records, for each group, its cells, whether
 * any cell has a stream, and any special piece it creates. getNewResult and getSinglePieceResult
 * both reset the lists and computeMap and store or clear the swap positions. getNewResult then
 * scans every cell, while getSinglePieceResult searches from one piece. Cells of a found group are
 * marked computed, so the scan starts no new search from them. Groups whose shape is not SHAPE_3
 * place a special, send the other pieces toward it and add score.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

namespace ClientCore
{
    /// <summary>
    /// 在场上棋子中寻找可消除的组合，记录消除列表及需要生成的special棋子。
    /// </summary>
    public class Match
    {
        /// <summary>
        /// elimList[i] and streamList[i] describe the same group. specialList only gains entries
        /// for groups that made a special, so its indices need not match theirs.
        /// </summary>
        private List<List<UnityEngine.Vector2>> elimList = new List<List<UnityEngine.Vector2>>();
        private List<MatchSpecialType> specialList = new List<MatchSpecialType>();
        private List<bool> streamList = new List<bool>();
        /// <summary>
        /// (-1,-1) means no swap. getNewResult sets these from the two pieces when both are given
        /// and clears them otherwise; a single piece's check clears them too.
        /// </summary>
        private UnityEngine.Vector2 pieceFrom = new UnityEngine.Vector2(-1, -1);
        private UnityEngine.Vector2 pieceTo = new UnityEngine.Vector2(-1, -1);
        /// <summary>
        /// Marks cells already handled in the current run; sized to the full grid.
        /// </summary>
        private bool[,] computeMap;

        public Match()
        {
            computeMap = new bool[Global.GRID_WIDTH, Global.GRID_HEIGHT];
        }

        /// <summary>
        /// 复位
        /// </summary>
        private void clearVars()
        {
            elimList.Clear();
            specialList.Clear();
            streamList.Clear();
        }


        /// <summary>
        /// 计算能消除的组合
        /// 遍历盘面内的所有网格
        /// </summary>
        public void compute()
        {
            // Scans row by row and starts a search only from an uncomputed cell with a middle
            // piece; striped and fish pieces never start one.
            for (int y = 0; y < Global.GRID_HEIGHT; ++y)
            {
                for (int x = 0; x < Global.GRID_WIDTH; ++x)
                {
                    if (GridManager.Instance().m_grids[x, y].middlePiece != null && !isComputed(x, y))
                    {
                        if (GridManager.Instance().m_grids[x, y].middlePiece.name != "striped"
                            && GridManager.Instance().m_grids[x, y].middlePiece.name != "fish")
                        {
                            findConnectedGraph(x, y, false);
                        }
                    }
                }
            }
        }

        private void createSpecialPiece(List<UnityEngine.Vector2> elimlist, ConnectedGraphs graph)
        {
            // SHAPE_3 groups make no special.
            if (graph.shape != ConnectedGraphs.SHAPE_3)
            {
                MatchSpecialType special = new MatchSpecialType();
                special.position = elimlist[0];
                // After a swap, the first group cell equal to the swap target or source wins,
                // checked in list order. If none match, the first cell stays and the cross
                // position is not consulted.
                if (isManualCrush()) //for search of cross when two piece swap
                {
                    for (int i = 0; i < elimlist.Count; i++)
                    {
                        if (Common.isVector2Same(elimlist[i], pieceTo))
                        {
                            special.position = elimlist[i];
                            break;
                        }
                        else if (Common.isVector2Same(elimlist[i], pieceFrom))
                        {
                            special.position = elimlist[i];
                            break;
                        }
                    }
                }
                else if (graph.getCrossPosition().x != -1)
                {
                    special.position = graph.getCrossPosition();
                }

                // An obstacle at the chosen cell means no special, no move positions and no score
                // for this group.
                if (!GridManager.Instance().m_grids[(int)special.position.x, (int)special.position.y].isObstacle())
                {
                    NormalPiece placedPiece = (NormalPiece)GridManager.Instance().m_grids[(int)special.position.x, (int)special.position.y].middlePiece;
                    for (int i = 0; i < elimlist.Count; ++i)
                    {
                        if (elimlist[i] != special.position)
                        {
                            /*将除合成位置之外的其余棋子记录下其应向之移动的位置*/
                            if (GridManager.Instance().m_grids[(int)elimlist[i].x, (int)elimlist[i].y].middlePiece is NormalPiece)
                            {
                                (GridManager.Instance().m_grids[(int)elimlist[i].x, (int)elimlist[i].y].middlePiece as NormalPiece).movePosition =
                                    Common.getPiecePosition((int)special.position.x, (int)special.position.y);
                            }
                        }
                    }
                    special.type = graph.shape;
                    /*为消除位置的棋子指定special*/
                    special.color = GridManager.Instance().m_grids[(int)special.position.x, (int)special.position.y].middlePiece.pieceColor;
                    placedPiece.specialType = graph.shape;
                    specialList.Add(special);

                    string[] scoreArgs = new string[4];
                    scoreArgs[0] = placedPiece.pieceColor;
                    scoreArgs[1] = "2";
                    scoreArgs[2] = placedPiece.x.ToString();
                    scoreArgs[3] = placedPiece.y.ToString();

                    // Compose score depends on the shape and the number of cells in the group.
                    GridManager.Instance().targetManager.addScore(SpecialPiece.getSpecialComposeScore(graph.shape, elimlist.Count), scoreArgs);

                }
            }
        }


        /// <summary>
        /// 寻找连环图
        /// </summary>
        private void findConnectedGraph(int x, int y, bool single)
        {
            // Empty or exempt cells are marked computed so the scan skips them.
            if (GridManager.Instance().m_grids[x, y].getHighestPiece() == null || GridManager.Instance().m_grids[x, y].isNoNeedToCompute())
            {
                /*如果此位置的网格为空或无需计算*/
                markComputed(x, y);
                return;
            }
            ConnectedGraphs result = GridManager.Instance().GetConnectedGraphs(x, y);
            // Both callers here pass false for single.
            result.Rebuild(x, y, single);

            List<UnityEngine.Vector2> elimlist = result.getGraph();
            // Groups under three cells are not marked computed, so their cells can still start a
            // later search.
            if (elimlist.Count >= 3)
            {
                createSpecialPiece(elimlist, result);
                createJuiceEffect(result);

                // The group's whole base score goes on its middle list entry; e.g. 5 cells put
                // score_normal_piece × 5 on elimlist[2].
                UnityEngine.Vector2 middle = elimlist[elimlist.Count / 2];
                GridManager.Instance().m_grids[(int)middle.x, (int)middle.y].middlePiece.crushScore = Constants.score_normal_piece * elimlist.Count;
              
                bool haveStream = false;
                for (int i = 0; i < elimlist.Count; i++)
                {
                    UnityEngine.Vector2 cell = elimlist[i];
                    markComputed((int)cell.x, (int)cell.y);
                    // One stream cell is enough to flag the whole group.
                    if ((GridManager.Instance().m_grids[(int)cell.x, (int)cell.y].haveStream()))
                    {
                        haveStream = true;
                    }
                }

                elimList.Add(elimlist);
                streamList.Add(haveStream);
            }
        }

        private void createJuiceEffect(ConnectedGraphs graph)
        {
            // Runs only while the juice activity is open; the flight ends by adding the group's
            // cell count to JuiceFestival.
            if (!PlayerData.instance.IsJuiceActiveOpen)
            {
                return;
            }
            Vector2 pos;
            // The effect starts at the cross position if there is one, otherwise at the first
            // cell.
            if (graph.getCrossPosition().x != -1)
            {
                pos = graph.getCrossPosition();
            }
            else
            {
                pos = graph.getGraph()[0];
            }
            EffectManager.playFlyingEffect(Common.getPiecePosition((int)pos.x, (int)pos.y), new UnityEngine.Vector3(7.8f, -0.9f, 0), "E_nengliang_huishou", null, (obj) =>
            {
                TSingleton<UIManager>.Singleton.OnDataChange("JuiceFestival", "add", graph.getGraph().Count);
            });
        }

        /// <summary>
        /// 获得消除的矩阵坐标
        /// </summary>
        /// <returns></returns>
        public List<List<UnityEngine.Vector2>> getElemList()
        {
            return elimList;
        }

        /// <summary>
        /// Two pieces set the swap positions that steer special placement; if either is null the
        /// run is treated as having no swap.
        /// </summary>
        public void getNewResult(BasePiece from, BasePiece to)
        {
            /*如果是两个piece进行了交换*/
            if (from != null && to != null)
            {
                pieceFrom = new UnityEngine.Vector2(from.x, from.y);
                pieceTo = new UnityEngine.Vector2(to.x, to.y);
            }
            else
            {
                pieceFrom = new UnityEngine.Vector2(-1, -1);
                pieceTo = new UnityEngine.Vector2(-1, -1);
            }
            clearVars();
            initComputeMap();
            compute();
        }

        /// <summary>
        /// Checks only the group through one piece; no swap made it, so earlier swap positions
        /// are cleared.
        /// </summary>
        public void getSinglePieceResult(BasePiece piece)
        {
            pieceFrom = new UnityEngine.Vector2(-1, -1);
            pieceTo = new UnityEngine.Vector2(-1, -1);
            clearVars();
            initComputeMap();
            // Searches only from the given piece, so other groups on the board are not found.
            findConnectedGraph(piece.x, piece.y, false);
        }

        public List<MatchSpecialType> getSpecialList()
        {
            return specialList;
        }

        public List<bool> getStreamList()
        {
            return streamList;
        }

        private void initComputeMap()
        {
            for (int y = 0; y < Global.GRID_HEIGHT; y++)
            {
                for (int x = 0; x < Global.GRID_WIDTH; x++)
                {
                    computeMap[x, y] = false;
                }
            }
        }

        private bool isComputed(int x, int y)
        {
            return computeMap[x, y];
        }

        private bool isManualCrush()
        {
            // Only pieceTo is checked; every path here sets pieceFrom and pieceTo together.
            return !Common.isVector2Same(pieceTo, new UnityEngine.Vector2(-1, -1));
        }

        private void markComputed(int x, int y)
        {
            computeMap[x, y] = true;
        }
    }
}
