/*
 * Middle-layer flower obstacle with hp stages. When dye is called at zero hp, it resets to 3 and
 * recolours up to four random plain pieces to its own colour. generatePiece picks targets through
 * getPieces, marks them with isTargetByTree and starts changePiece for each. changePiece wobbles
 * the tree, flies a pooled coloured piece along a Bezier path, recolours the target on landing and
 * moves the main state machine to MainState_CheckAndCrush. The animation arrays are indexed by hp
 * - 1, so hp must be 1 to 3 when they are read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

namespace ClientCore.MatchGame.Piece
{
    public class Tree : BaseObstacle
    {
        /// <summary>
        /// Upper limit on the pieces recoloured by one dye; set to 4.
        /// </summary>
        private int changeAmount;
        /// <summary>
        /// Set when a recolour flight started by changePiece begins, and cleared when a flight
        /// lands.
        /// </summary>
        private bool _isFlying = false;
        private GameObject pieceEffect;
        /// <summary>
        /// Growth animations for hp 1, 2 and 3, read as aniName[hp - 1] in resizePieces.
        /// </summary>
        private string[] aniName = { "huaduoshengzhang", "hualeishengzhang", "huaduojingtaidoudong"};
        /// <summary>
        /// Idle shake animations, read as staticAni[hp - 1] in FlowerShake.
        /// </summary>
        private string[] staticAni = { "huaduodoudong", "hualeidoudong", "huaduojingtaidoudong"};
        public Tree(string color, int _x, int _y, int _hp) : base(_x, _y, _hp)
        {
            changeAmount = 4;
            name = "tree";
            layer = "middle";
            moveable = false;
            pieceColor = color;
			id = 231;
        }

        public override void createPiece()
        {
            refreshPiece();
            base.createPiece();
        }

        public bool isFlying
        {
            get { return _isFlying; }
        }

        void AddDic()
        {
            Vector2 cell = new Vector2(x, y);

            // Registers this cell's Spine animation only once; a cell that already has an entry
            // keeps its first one.
            if (!gridManager.createManager._dicSkeleton.ContainsKey(cell))
            {
                GridManager.Instance().createManager._dicSkeleton.Add(cell, m_piece.GetComponentInChildren<SkeletonAnimation>());
            }
        }

        private void changePiece(Point to)
        {
            _isFlying = true;
            // Three chained rotations, to 15, then -12, then 0 degrees, make up the wobble before
            // the flight starts.
            LeanTween.rotateZ(m_piece.gameObject, 15f, 0.1f).setOnComplete(() =>
            {
                LeanTween.rotateZ(m_piece.gameObject, -12f, 0.13f).setOnComplete(() =>
                {
                    LeanTween.rotateZ(m_piece.gameObject, 0f, 0.1f).setOnComplete(() =>
                    {
                        // The prefab is looked up in the piece table by the tree's colour, so the
                        // flying piece shows the colour the target will receive.
                        GameObject _piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(TSingleton<TableDB>.Singleton.PieceTable[Common.getPieceTypeByColor(pieceColor)].m_PiecePrefab, PREFAB_TYPE.PIECE);
                        _piece.transform.position = Common.getPiecePosition(x, y) + new Vector3(0, 0, -0.5f);
                        _piece.GetComponentInChildren<SpriteRenderer>().sortingOrder = 10;
                        // The target's middle piece is flagged as crushing for the whole flight
                        // and released on landing.
                        GridManager.Instance().m_grids[to.x, to.y].middlePiece.isCrushing = true;

                        // Both middle points of the path sit half a gap below the start's height,
                        // one on the target's x and one on the start's x. They move to half a gap
                        // above when the start is higher than the target.
                        Vector3 pos1 = new Vector3(Common.getPiecePosition(to.x, to.y).x, _piece.transform.position.y - Constants.gapoffest / 2, 0);
                        Vector3 pos3 = new Vector3(_piece.transform.position.x, _piece.transform.position.y - Constants.gapoffest / 2, 0);

                        if (_piece.transform.position.y > Common.getPiecePosition(to.x, to.y).y)
                        {
                            pos1 = new Vector3(Common.getPiecePosition(to.x, to.y).x, _piece.transform.position.y + Constants.gapoffest / 2, 0);
                            pos3 = new Vector3(_piece.transform.position.x, _piece.transform.position.y + Constants.gapoffest / 2, 0);
                        }

                        // For a flight within one column, pos1.x is set at random to plus or minus
                        // half a gap.
                        if (_piece.transform.position.x == Common.getPiecePosition(to.x, to.y).x)
                        {
                            if (ToolsFunctions.GetRandom(0, 2) == 0)
                            {
                                pos1.x = Constants.gapoffest / 2;
                            }
                            else
                            {
                                pos1.x = -Constants.gapoffest / 2;
                            }

                        }

                        Vector3[] path = {_piece.transform.position, pos1,
                                      pos3, Common.getPiecePosition(to.x, to.y)};
                        
                        LTBezierPath ltPath = new LTBezierPath(path);
                        
                        LeanTween.move(_piece, ltPath.pts, 0.6f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                        {
                            // On landing, the target takes the tree's colour, its reservation and
                            // crushing flag are cleared, the pooled piece is returned, and the
                            // main FSM changes to MainState_CheckAndCrush.
                            GridManager.Instance().m_grids[to.x, to.y].middlePiece.onColoring(pieceColor);
                            GridManager.Instance().m_grids[to.x, to.y].middlePiece.refreshComponent();

                            GridManager.Instance().m_grids[to.x, to.y].isTargetByTree = false;
                            GridManager.Instance().m_grids[to.x, to.y].middlePiece.isCrushing = false;
                            _piece.GetComponentInChildren<SpriteRenderer>().sortingOrder = 6;
                            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(_piece, PREFAB_TYPE.PIECE);
                            _isFlying = false;
                            GridManager.Instance().main.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
                        });
                    });
                });
            });
        }

        private void createSmallPieces()
        {
            List<Vector3> positions = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(0, 0, 5), new Vector3(0, 0, 15) };
            int i;
            for (i = 0; i < 3; i++)
            {
            }
        }

        /// <summary>
        /// Acts only once hp has fallen to zero and the tree is not crushing. hp goes back to 3,
        /// the sprite and effect are rebuilt, and the recolour flights start.
        /// </summary>
        public void dye()
        {
            if (hp <= 0)
            {
                if (!isCrushing)
                {
                    hp = 3;
                    getGameObject().transform.localScale = new Vector3(1f, 1f, 1f);
                    refreshPiece();
                    generatePiece();

                    EffectManager.playTreeFlyEffect(Common.getPiecePosition(x, y));
                }
            }
        }
        /// <summary>
        /// Reads staticAni[hp - 1], so hp must be 1 to 3 when this is called.
        /// </summary>
        public void FlowerShake()
        {
            if (pieceEffect != null && pieceEffect.GetComponent<SkeletonAnimation>())
            {
                pieceEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, staticAni[hp - 1], false);
                EffectManager.playTreeShakeEffect(Common.getPiecePosition(x,y));
            }
        }
        private void generatePiece()
        {
            
            List<Point> list = getPieces();
            if (list.Count > 0)
            {
                shufflePieces(list);
                // e.g. 6 candidates give 4 flights, and 2 candidates give 2.
                int changeCount = Mathf.Min(list.Count, changeAmount);
                GridManager manager = GridManager.Instance();
                for (int i = 0; i < changeCount; i++)
                {
                    manager.m_grids[list[i].x, list[i].y].isTargetByTree = true;
                    changePiece(list[i]);
                }
            }
        }

        private List<Point> getPieces()
        {
            List<Point> list = new List<Point>();
            GridManager manager = GridManager.Instance();
            Level level = manager.getLevelConfig();
            int i;
            int j;
            for (i = 0; i < level.getColumn(); i++)
            {
                for (j = 0; j < level.getRow(); j++)
                {
                    // Targets are valid cells with a middle piece, whose top piece is a "normal"
                    // piece of a different colour, with no bottom, top, under or conveyor piece
                    // and no pending tree reservation.
                    if (level.isValid(i, j) && manager.m_grids[i, j].bottomPiece == null && manager.m_grids[i, j].isTargetByTree == false && manager.m_grids[i, j].middlePiece != null
                        && manager.m_grids[i, j].getHighestPiece().name == "normal" && manager.m_grids[i, j].getHighestPiece().pieceColor != this.pieceColor
                        && manager.m_grids[i, j].conveyorPiece == null && manager.m_grids[i, j].topPiece == null && manager.m_grids[i, j].underPiece == null)
                    {
                        list.Add(new Point(i, j));
                    }
                }
            }
            return list;
        }

        public override void onCrush(string origin)
        {
            base.onCrush(origin);
            // After base handling, any hp of 0 or more triggers a redraw unless the tree is
            // crushing; refreshPiece itself does nothing at 0.
            if (hp >= 0)
            {
                if (!isCrushing)
                {
                    refreshPiece();
                }
            }
        }

        public override void onNormalAffect()
        {
            onCrush(string.Empty);
        }

        public override void refreshPiece()
        {
            if (hp > 0)
            {
                // The prefab is created once and reused; later calls only reposition and restyle
                // it.
                if (m_piece == null)
                {
                    m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "game_shucong");
                }
                setPosition(x, y);
                refreshComponent();
                resizePieces();
            }
            
        }

        /// <summary>
        /// Swaps each position i with the index that GetRandom(i, list.Count) returns;
        /// generatePiece then takes entries from the front.
        /// </summary>
        private void shufflePieces(List<Point> list)
        {
            int i;
            for (i = 0; i < list.Count; i++)
            {
                int change = ToolsFunctions.GetRandom(i, list.Count);
                Point temp = list[i];
                list[i] = list[change];
                list[change] = temp;
            }
        }

        private void resizePieces()
        {
            // The sprite and pooled effect are chosen by hp, e.g. hp 2 loads "tree_blue_2" and
            // "E_tree_2". Any old effect is returned to the pool first, so only one stays
            // attached.
            m_piece.GetComponent<SpriteRenderer>().sprite = TSingleton<RTexture>.Singleton.LoadObjSprite("tree_blue_" + hp);

            if(pieceEffect != null)
            {
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(pieceEffect, PREFAB_TYPE.EFFECT);
            }
            pieceEffect = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("E_tree_" + hp, PREFAB_TYPE.EFFECT);
            pieceEffect.transform.position = getGameObject().transform.position;
            pieceEffect.transform.SetParent(getGameObject().transform);
            if (pieceEffect.GetComponent<SkeletonAnimation>())
            {
                // The growth animation for the current hp plays once, without looping.
                pieceEffect.GetComponent<SkeletonAnimation>().state.SetAnimation(0, aniName[hp - 1], false);
            }
        }

        private void setEffectPositions()
        {
            Vector3 vec = Common.getPiecePosition(x, y);

            Vector3[] _pieceEffectPosList = { new Vector3(0.05f, 0.12f, -0.1f), new Vector3(-0.14f, -0.12f, -0.1f), new Vector3(0.14f, -0.13f, -0.1f) };
            for (int i = 0; i < 3; i++)
            {
            }
        }
    }
}
