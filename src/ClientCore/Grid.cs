/*
 * Represents one board cell at (x, y), holding up to six piece references by layer, its portal,
 * port and conveyor state, and the pooled background object that enabled cells show. Falling takes
 * two steps. First, initBlankInfo, run once the level's cells exist in GridManager, records three
 * candidate cells one row down and whether each may receive pieces. Then checkDrop moves this
 * cell's piece into the first candidate that is open and empty through PieceDropManager. Only top
 * and middle pieces make a cell occupied for dropping. refreshGrid resets the cell for reuse and
 * reruns initBlankInfo.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    public class Grid
    {
        /// <summary>
        /// topPiece covers middlePiece: getHighestPiece returns it first, and crushing it
        /// re-enables the middle piece's effect in onPieceCrush.
        /// </summary>
        public BasePiece topPiece;
        private BasePiece _middlePiece;
        public BasePiece bottomPiece;
        public BasePiece underPiece;
        public BasePiece conveyorPiece;
        //传送带上block棋子
        public BasePiece jamPiece;
        /// <summary>
        /// Set to 3 by initBlankInfo; dropCheckPositions and bottomBlank are parallel arrays with
        /// the same indexes, and dropCheckPositions stays null until initBlankInfo runs.
        /// </summary>
        private int dropCheckCount;
        private Point[] dropCheckPositions;
        public bool enabled;
        public int fishCount;
        public bool isConveyorStraight;
        private bool _isDroping;
        public bool isPort;
        public bool isPortalIn;
        public bool isPortalOut;
        public bool isTargetByStrawberry;
        public bool isTargetByTree;
        public int lastPieceSameCount;
        private GameObject m_grid;
        public GameObject portalEffect;
        public PortalType portalType;
        public float portSpeed;
        public PortType portType;
        public GameObject tapEffect;
        public int x;
        public int y;
        public bool[] bottomBlank = new bool[3];

        public string lastPiece = string.Empty;
        /// <summary>
        /// Filled by initTap with one entry per unit of each tap piece id.
        /// </summary>
        public List<int> tapList = new List<int>();

        public Grid(LogicMain _main, int _x, int _y, bool _enabled)
        {
            this.x = _x;
            this.y = _y;
            this.enabled = _enabled;
            this.lastPieceSameCount = 0;

            // Picks one of two background prefabs in a checkerboard. On even rows x 0 gives 1 and
            // x 1 gives 2, on odd rows the reverse, so (0,0) gives 1, (1,0) gives 2, (0,1) gives 2
            // and (1,1) gives 1.
            int resourceIndex = this.y % 2 != 0 ? (2 - this.x % 2) : (1 + this.x % 2);
            // Disabled cells get no background object here; refreshGrid spawns one if the cell
            // becomes enabled later.
            if (this.enabled)
            {
                this.m_grid = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("game_elementgrid_0" + resourceIndex, PREFAB_TYPE.PIECE, 1);

                this.setPosition();
            }
        }
        public BasePiece middlePiece
        {
            get
            {
                return this._middlePiece;
            }
            set
            {
                this._middlePiece = value;
            }
        }

        public bool isDroping
        {
            get
            {
                return this._isDroping;
            }
            set
            {
                this._isDroping = value;
            }
        }

        public bool checkDrop()
        {
            bool bDropSomething = false;
            // Candidates are tried in index order and the loop stops at the first open, empty one,
            // so at most one drop starts per call and the order of Constants.gridBottomBlankOffset
            // decides which direction wins.
            for (int i = 0; i < this.dropCheckCount; i++)
            {
                //如果底下的grid为空
                if (bottomBlank[i] && checkGridIsBlank(this.dropCheckPositions[i].x, this.dropCheckPositions[i].y))
                {
                    //常规掉落
                    if (Constants.pieceDropType == 1)
                    {
                        // In drop type 1 the drop counts as done whatever DropPieceTo returns; the
                        // type-2 branch below is skipped because its condition tests the type
                        // before calling DropPieceTo again.
                        PieceDropManager.DropPieceTo(this, GridManager.Instance().m_grids[dropCheckPositions[i].x, dropCheckPositions[i].y], this.isPortalIn);
                        bDropSomething = true;
                    }

                    //提速掉落
                    Grid dropCheckGrid = GridManager.Instance().m_grids[dropCheckPositions[i].x, dropCheckPositions[i].y];
                    //如果正在提速掉落,则不用执行自己的掉落逻辑
                    if (Constants.pieceDropType == 2 &&
                        PieceDropManager.DropPieceTo(this, dropCheckGrid, this.isPortalIn))
                    {
                        // In drop type 2 the cell only counts as having dropped when DropPieceTo
                        // returns true.
                        bDropSomething = true;
                    }
                    // Reached for the first eligible candidate even when DropPieceTo returned
                    // false, so later candidates are not tried in the same call.
                    break;
                }
            }
            //如果没有块会掉下去，则执行动画
            //否则，掉落完后执行动画
            if (Constants.pieceDropType == 1)
            {
                BasePiece highestPiece = getHighestPiece();
                // When nothing fell, a moveable piece still marked as dropping has come to rest in
                // this cell, so it gets onLanded; this landing step only runs in drop type 1.
                if (!bDropSomething && highestPiece != null && highestPiece.moveable)
                {
                    if (highestPiece.isDroping)
                    {
                        highestPiece.onLanded();
                    }
                }
            }
            return bDropSomething;
        }

        /// <summary>
        /// A target counts as blank only with neither a top nor a middle piece and when it is not
        /// itself mid-drop; bottom-layer pieces such as ice or stream do not block it.
        /// </summary>
        public bool checkGridIsBlank(int x, int y)
        {
            Grid grid = GridManager.Instance().m_grids[x, y];
            return grid.getHighestPiece() == null && !grid.isDroping;
        }
        ///<summary>
        //创建传送带。
        //
        public void createConveyor(float zRotation, bool isStraight, bool isFlip)
        {
            // The base zRotation and the optional flip are applied first; straight and curved
            // conveyors then get different extra rotations, and the straight one is also mirrored
            // on x by a -1 scale.
            isConveyorStraight = isStraight;
            conveyorPiece = new Conveyor(this.x, this.y, isStraight);

            conveyorPiece.getGameObject().transform.Rotate(0, 0, zRotation);
            if (isFlip)
            {
                conveyorPiece.getGameObject().transform.Rotate(0, 180f, 180f);
            }

            if (!isStraight)
            {
                conveyorPiece.getGameObject().transform.Rotate(0, 180f, 180f);
            }
            else
            {
                conveyorPiece.getGameObject().transform.Rotate(0, 0, 180f);
                conveyorPiece.getGameObject().transform.localScale = new Vector3(-1f, 1f, 1f);
            }
        }

        public void createJam()
        {
            // The null check keeps repeated calls from creating a second jam piece.
            if (jamPiece == null)
            {
                this.jamPiece = PieceCreater.createPieceByConfigName("jam", this.x, this.y);
            }
        }

        public void createPortal(PortalType portal)
        {
            // Requires initBlankInfo to have run, since it writes into dropCheckPositions. Only
            // the middle candidate stays open and it is redirected to the portal's exit cell, so
            // checkDrop sends this cell's piece there instead of to a neighbour below.
            this.portalType = portal;
            this.bottomBlank[1] = true;
            this.bottomBlank[0] = false;
            this.bottomBlank[2] = false;
            this.dropCheckPositions[1].x = (int)portal.portal_out.x;
            this.dropCheckPositions[1].y = (int)portal.portal_out.y;
        }

        public void createStream()
        {
            // A stream is only laid in a non-obstacle cell with no bottom piece yet, and the new
            // piece is passed to targetManager.CrushPiece straight away.
            if ((!this.isObstacle()) && this.bottomPiece == null)
            {
                this.bottomPiece = PieceCreater.createPieceByConfigName("stream", this.x, this.y);
                GridManager.Instance().targetManager.CrushPiece(this.bottomPiece);
            }
        }

        private void createTapEffect()
        {
            string effectName = EffectManager.getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.TAP);
            // Placed one row above the cell and lowered by half of Constants.gap.
            tapEffect = EffectManager.playEffectByName(effectName, Common.getPiecePosition(this.x, this.y + 1) - new Vector3(0, Constants.gap / 2f), Vector3.zero, "board");
        }
        /// <summary>
        /// 创建棋盘上的tap棋子。
        /// </summary>
        private void createTapPieces()
        {
            // Ids above 6 are counted first because the layout below depends on how many icons
            // there are.
            int pieceCount = 0;
            for (int i = 0; i < this.portType.pieces.Count; i++)
            {
                if (this.portType.pieces[i] > 6)
                {
                    pieceCount++;
                }
            }

            for (int i = 0; i < this.portType.pieces.Count; i++)
            {
                if (this.portType.pieces[i] > 6)
                {
                    BasePiece piece = PieceCreater.createPieceByConfigName(Common.getPiecePrefabNameByID(this.portType.pieces[i]), this.x, this.y);
                    piece.m_piece.transform.position = Common.getPiecePosition(this.x, this.y + 1);
                    // Icons are drawn at 0.4 scale over the spot one row above the cell.
                    piece.m_piece.transform.localScale = new Vector3(0.4f, 0.4f, 1);
                    // With two icons, index 0 goes 0.12 left and the other 0.12 right. With three,
                    // index 0 sits 0.1 up and indexes 1 and 2 go 0.1 down and 0.12 left or right.
                    // Any other count leaves every icon on the same spot. Offsets follow the list
                    // index i, not the order in which icons were created.
                    switch (pieceCount)
                    {
                        case 2:
                            piece.m_piece.transform.position += new Vector3(i == 0 ? -0.12f : 0.12f, 0, 0);
                            break;
                        case 3:
                            if (i == 0)
                            {
                                piece.m_piece.transform.position += new Vector3(0, 0.1f, 0);
                            }
                            else
                            {
                                piece.m_piece.transform.position += new Vector3(i == 1 ? -0.12f : 0.12f, -0.1f, 0);
                            }
                            break;
                    }
                }
            }
        }

        public GameObject getGameObject()
        {
            return this.m_grid;
        }

        public BasePiece getHighestPiece()
        {
            // Returns null only when both the top and middle layers are empty.
            if (this.topPiece != null)
            {
                return this.topPiece;
            }
            return this.middlePiece;
        }

        public string getMiddlePieceColor()
        {
            if (this.middlePiece != null && this.middlePiece is NormalPiece)
            {
                return this.middlePiece.pieceColor;
            }
            // A missing or non-normal middle piece reports "random".
            return "random";
        }

        public bool haveIce()
        {
            // Ice counts only while its hp is above zero.
            return this.bottomPiece != null && this.bottomPiece.name == "ice" && this.bottomPiece.hp > 0;
        }

        public bool haveStream()
        {
            return ((this.bottomPiece != null) && (this.bottomPiece.name == "stream"));
        }

        public void initBlankInfo()
        {
            // Candidate i is (x + gridBottomBlankOffset[i], y - 1).
            this.dropCheckPositions = new Point[3];
            this.dropCheckCount = 3;
            for (int i = 0; i < 3; i++)
            {
                // isValid is evaluated first, so m_grids is only indexed at positions the level
                // config accepts. The neighbouring Grid objects must already exist, since their
                // isPort is read, and a port below closes that candidate.
                this.bottomBlank[i] = GridManager.Instance().getLevelConfig().isValid(this.x + Constants.gridBottomBlankOffset[i], this.y - 1) && !GridManager.Instance().m_grids[this.x + Constants.gridBottomBlankOffset[i], this.y - 1].isPort;
                this.dropCheckPositions[i] = new Point(this.x + Constants.gridBottomBlankOffset[i], this.y - 1);
            }
        }

        public void initCollectTip()
        {
            GameObject tip_collect = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "tip_lingdang", null);
            tip_collect.transform.parent = m_grid.transform;
            tip_collect.transform.position = m_grid.transform.position + new Vector3(0, 0, 0);
        }

        public void initTap()
        {
            tapList.Clear();

            // Only port type 3 builds a tap list and its effect and icons.
            if (this.portType.type == 3)
            {
                for (int i = 0; i < portType.pieces.Count; i++)
                {
                    // Expands the parallel lists: pieces [7, 8] with counts [2, 1] gives tapList
                    // [7, 7, 8]; counts needs an entry for every piece.
                    for (int j = 0; j < portType.counts[i]; ++j)
                    {
                        tapList.Add(portType.pieces[i]);
                    }
                }
                this.createTapEffect();
                this.createTapPieces();
            }
        }

        /// <summary>
        /// Short-circuiting means getHighestPiece() is known to be non-null by the time its name or
        /// isCrushing is read.
        /// </summary>
        public bool isNoNeedToCompute()
        {
            // Parsed as empty, or (obstacle and no compute needed), or crushing.
            return this.getHighestPiece() == null || this.isObstacle() && !Common.isStringAObstacleNeedCompute(this.getHighestPiece().name) || this.getHighestPiece().isCrushing;
        }

        public bool isObstacle()
        {
            // An obstacle piece on top or middle makes the cell an obstacle; otherwise only an
            // unavailable flip door in the under layer does.
            if (this.getHighestPiece() != null && this.getHighestPiece().isObstacle)
            {
                return true;
            }
            if (this.underPiece != null)
            {
                if (this.underPiece.id == 331)//如果是翻板
                {
                    FlipDoor flipDoor = this.underPiece as FlipDoor;
                    if (!flipDoor.avaliable)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void moveConveyor()
        {
        }

        public void onPieceCrush(string origin)
        {
            // Only the origins "middle" and "top" have any effect; other strings do nothing.
            if (origin == "middle")
            {
                if (this.bottomPiece != null)
                {
                    this.bottomPiece.onCrush("Normal");
                }
            }
            if (origin == "middle")
            {
                if (this.jamPiece != null)
                {
                    this.jamPiece.onCrush("Normal");
                    // The jam reference is cleared after crushing, so it is crushed once and
                    // createJam can add a new one.
                    this.jamPiece = null;
                }
            }
            if (origin == "top")
            {
                if (this.middlePiece != null)
                {
                    this.middlePiece.setEffectActive(true);
                }
            }
        }

        public void playTapEffect()
        {
            if (tapEffect != null)
            {
                Animator anim = tapEffect.GetComponent<Animator>();
                // Each call raises the animator's "count" and schedules a matching decrease 40
                // units later through FrameScheduler, so overlapping taps stack and the value
                // returns to its starting level once all have expired.
                anim.SetInteger("count", anim.GetInteger("count") + 1);
                FrameScheduler.Instance().add(40, () => anim.SetInteger("count", anim.GetInteger("count") - 1));
            }
        }

        public void refreshGrid(bool _enabled)
        {
            this.enabled = _enabled;
            if (this.enabled)
            {
                // A cell built disabled has no grid object yet; it gets the one the constructor
                // would have given it.
                if (this.m_grid == null)
                {
                    // Same checkerboard choice of prefab as the constructor.
                    this.m_grid = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("game_elementgrid_0" + (this.y % 2 != 0 ? (2 - this.x % 2) : (1 + this.x % 2)), PREFAB_TYPE.PIECE, 1);
                }
                this.setPosition();
            }

            if (this.portalEffect != null)
            {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(portalEffect, PREFAB_TYPE.EFFECT);
            }

            // Rebuilds the drop candidates, which discards any portal redirection written by
            // createPortal; the portal and port flags are cleared right after.
            this.initBlankInfo();
            this.isPortalIn = false;
            this.isPortalOut = false;
            this.portalType = null;
            this.isPort = false;
            this.portType = new PortType();
            this.isDroping = false;
        }

        public void setMiddlePieceColor(string color)
        {
            if (this.middlePiece != null &&
                (this.middlePiece.GetType().ToString() == "NormalPiece" ||
                this.middlePiece.GetType().BaseType.ToString() == "NormalPiece"))
            {
                this.middlePiece.pieceColor = color;
            }
        }

        public void setPosition()
        {
            // Needs m_grid set and a "board/grids" object in the scene; the cell moves under it
            // and takes that parent's layer.
            this.getGameObject().transform.position = Common.getGridPosition(this.x, this.y);
            this.getGameObject().transform.SetParent(GameObject.Find("board/grids").transform);
            ToolsFunctions.SetLayer(m_grid, m_grid.transform.parent.gameObject.layer, true);
        }
    }
}
