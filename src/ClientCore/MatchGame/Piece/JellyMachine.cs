/*
 * Acts as a fixed middle-layer obstacle that, when a bomb event reaches it and no black chocolate
 * is left on the board, plays a machine effect and then turns one neighbouring cell into black
 * chocolate. onBomb decides whether to act. CreatBlackchoc gathers candidate neighbours through
 * getNormalGrids in two passes, and applyBlackChocToRandomGrid picks one, preferring plain pieces
 * or empty cells over special ones. The direction index stored with each candidate links two
 * parallel arrays, so a neighbour found through directions[k] animates with
 * animation_direction[k]. _isCreateChoc is true only while the machine effect runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace ClientCore.MatchGame.Piece
{
    public class JellyMachine : BaseObstacle
    {
        /// <summary>
        /// True from the start of the machine effect until its completion callback; exposed
        /// read-only through isCreateChoc.
        /// </summary>
        private bool _isCreateChoc = false;
        /// <summary>
        /// Rotations for the split effect, indexed the same way as directions: entry k is used for
        /// a neighbour that was reached through directions[k].
        /// </summary>
        Vector3[] animation_direction = { new Vector3(0, 180, 0), new Vector3(0, 0, 90), new Vector3(0, 0, 0), new Vector3(0, 0, 270) };
        /// <summary>
        /// The four (x, y) offsets checked around a seed cell; the index of the offset that found a
        /// cell is kept with that cell, e.g. index 2 adds 1 to x.
        /// </summary>
        Point[] directions = { new Point(-1, 0), new Point(0, 1), new Point(1, 0), new Point(0, -1) };

        public JellyMachine(int _x, int _y) : base(_x, _y, 1) 
        {
            name = "jellymachine";
            layer = "middle";
            moveable = false;
            pieceColor = "jellymachine";
            id = 341;
        
        }

        public override void createPiece()
        {
            m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "jellymachine");
            setPosition(x, y);
        }

        public bool isCreateChoc
        {
            get { return _isCreateChoc; }
        }

        /// <summary>
        /// Ordinary crushes are ignored; the machine reacts only through onBomb.
        /// </summary>
        public override void onCrush(string origin)
        {
        }

        public override void onBomb()
        {
            GridManager manager = GridManager.Instance();
            // A pending isChocCrush flag is consumed here: this bomb is swallowed and the flag is
            // reset, so the next bomb goes through the normal path.
            if (manager.jellyManager.isChocCrush == true)
            {
                manager.jellyManager.isChocCrush = false;
                return;
            }
            List<Grid> chocGrids = new List<Grid>();
            // Full-board scan for cells whose top piece is black chocolate; new chocolate is
            // produced only when this list stays empty.
            for (int i = 0; i < Global.GRID_WIDTH; i++)
            {
                for (int j = 0; j < Global.GRID_HEIGHT; j++)
                {
                    if (GridManager.Instance().m_grids[i, j].getHighestPiece() != null && GridManager.Instance().m_grids[i, j].getHighestPiece().name == "blackchoc")
                    {
                        chocGrids.Add(GridManager.Instance().m_grids[i, j]);
                    }
                }
            }
            if (chocGrids.Count == 0)
            {
                _isCreateChoc = true;
                // The sprite is hidden while the effect plays. The callback shows it again and
                // clears the busy flag before spawning the chocolate.
                m_piece.GetComponentInChildren<SpriteRenderer>().enabled = false;
                EffectManager.playJellyMachineEffect(Common.getPiecePosition(x, y), () =>
                {
                    m_piece.GetComponentInChildren<SpriteRenderer>().enabled = true;
                    _isCreateChoc = false;
                    CreatBlackchoc();
                });
            }
        }
        void CreatBlackchoc()
        {
            List<Grid> seedGrids = new List<Grid>();

            GridManager manager = GridManager.Instance();
            // The machine only seeds from its own cell, so seedGrids holds at most one grid and the
            // search covers its four neighbours.
            if (manager.m_grids[x, y].getHighestPiece() != null && manager.m_grids[x, y].getHighestPiece().name == "jellymachine")
            {
                seedGrids.Add(manager.m_grids[x, y]);
            }

            // Two passes over the same seeds. The first keeps neighbours topped by a "normal"
            // piece, the second keeps those topped by a special piece, and empty neighbours appear
            // in both.
            Dictionary<Grid, int> normalList = getNormalGrids(seedGrids, false);
            Dictionary<Grid, int> specialList = getNormalGrids(seedGrids, true);

            applyBlackChocToRandomGrid(normalList, specialList);
        }

        /// <summary>
        /// Collects the in-bounds neighbours of each seed grid that fit the pass, mapped to the
        /// index of the direction that reached them. A neighbour with no piece at all is accepted
        /// in either pass. Cells already collected are skipped, so a neighbour shared by two seeds
        /// keeps the first direction found.
        /// </summary>
        Dictionary<Grid, int> getNormalGrids(List<Grid> list, bool isSpecial)
        {
            Dictionary<Grid, int> findList = new Dictionary<Grid, int>();
            Point point;
            int i;
            int j;
            GridManager manager = GridManager.Instance();
            for (i = 0; i < list.Count; i++)
            {
                for (j = 0; j < 4; j++)
                {
                    point = new Point(list[i].x + directions[j].x, list[i].y + directions[j].y);

                    // isValid is checked before m_grids is indexed, so an offset that leaves the
                    // board, such as x - 1 at column 0, is never looked up.
                    if (manager.getLevelConfig().isValid(point.x, point.y) && !findList.ContainsKey(manager.m_grids[point.x, point.y]))
                    {
                        if (manager.m_grids[point.x, point.y].getHighestPiece() != null)
                        {
                            if (isSpecial == false)
                            {
                                if (manager.m_grids[point.x, point.y].getHighestPiece().name == "normal")
                                {
                                    findList.Add(manager.m_grids[point.x, point.y], j);
                                }
                            }
                            else
                            {
                                if (Common.isStringASpecial(manager.m_grids[point.x, point.y].getHighestPiece().name))
                                {
                                    findList.Add(manager.m_grids[point.x, point.y], j);
                                }
                            }
                        }
                        else
                        {
                            findList.Add(manager.m_grids[point.x, point.y], j);
                        }
                    }
                }
            }
            return findList;
        }

        /// <summary>
        /// Picks one target from normalList when it has entries, otherwise from specialList. If
        /// both are empty, target stays null and nothing is spawned.
        /// </summary>
        void applyBlackChocToRandomGrid(Dictionary<Grid, int> normalList, Dictionary<Grid, int> specialList)
        {
            Grid target = null;
            int directionsID = 0;
            if (normalList.Count > 0)
            {
                Dictionary<Grid,int>.Enumerator iterator = normalList.GetEnumerator();
                // The loop bound calls GetRandom again on every check, and each passing check
                // advances the enumerator by one entry. Once MoveNext fails, the entry last
                // reached stays selected.
                for (int i = 0; i <= ToolsFunctions.GetRandom(0, normalList.Count); i++)
                {
                    if (iterator.MoveNext())
                    {
                        target = iterator.Current.Key;
                        directionsID = iterator.Current.Value;
                    }
                }
            }
            if (target == null)
            {
                if (specialList.Count > 0)
                {
                    Dictionary<Grid, int>.Enumerator iterator = specialList.GetEnumerator();
                    for (int i = 0; i <= ToolsFunctions.GetRandom(0, specialList.Count); i++)
                    {
                        if (iterator.MoveNext())
                        {
                            target = iterator.Current.Key;
                            directionsID = iterator.Current.Value;
                        }
                    }
                }
            }
            if (target != null)
            {
                // The split effect is rotated by the chosen cell's direction index; e.g. a
                // neighbour found through directions[1] uses animation_direction[1]. Only after
                // the effect finishes is the old middle piece's object destroyed and replaced with
                // black chocolate, and then the chocolate manager is notified through
                // InitJellyMachine.
                EffectManager.playChocolateSplitEffect(Common.getPiecePosition(target.x, target.y), animation_direction[directionsID], () =>
                {
                    if (target.middlePiece != null)
                    {
                        UnityEngine.Object.Destroy(target.middlePiece.getGameObject());
                    }
                    target.middlePiece = PieceCreater.createPieceByConfigName("blackchoc", target.x, target.y);

                    GridManager.Instance().chocManager.InitJellyMachine();
                });
            }
        }
    }
}
