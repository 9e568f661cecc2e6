using System.Collections.Generic;
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
    /// <summary>
    /// A coloured fish special ("red_fish"). When crushed it keeps its cell until it lands: its
    /// object flies, carrying the effect effectName, to a target cell (a goal obstacle first, then
    /// any obstacle or ice, then any plain piece), where hitTarget strikes. A cell is aimed at by one
    /// fish at a time (Grid.fishCount), and GridManager counts the flight as a running special.
    /// </summary>
    public class Fish : NormalPiece
    {
        public PIECE_EFFCT_TYPE hitEffect = PIECE_EFFCT_TYPE.FISH_TARGET;
        public string effectName = "E_huojian";
        public Grid targetGrid;

        private string m_color;

        public Fish(int _x, int _y, string color) : base(_x, _y, color)
        {
            m_color = color;
            name = "fish";
            pieceColor = "fish";
            specialScore = Constants.score_special_striped;
            id = 40 + Type();
            if (m_piece == null)
            {
                createFishObject();
            }
        }

        /// <summary>
        /// The object is made by the constructor, once the colour is kept (NormalPiece would spawn a
        /// plain piece here).
        /// </summary>
        public override void createPiece()
        {
        }

        public override void refreshPiece()
        {
            if (m_piece != null)
            {
                GameObject.Destroy(m_piece);
                createFishObject();
            }
        }

        public override void onColoring(string color)
        {
            m_color = color;
            setType(Common.getPieceTypeByColor(color));
            refreshPiece();
        }

        private void createFishObject()
        {
            m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(m_color + "_fish", PREFAB_TYPE.PIECE, 1);
            _transform = m_piece.transform;
            _animator = m_piece.GetComponentInChildren<Animator>(true);
            _spriteRender = m_piece.GetComponent<SpriteRenderer>();
            if (_spriteRender == null)
            {
                _spriteRender = m_piece.GetComponentInChildren<SpriteRenderer>();
            }
            if (_spriteRender != null)
            {
                _spriteRender.enabled = true;
            }
            setPosition(x, y);
            refreshComponent();
        }

        public override void onCrush(string origin)
        {
            if (isCrushing)
            {
                return;
            }
            isCrushing = true;
            hp--;
            if (hp == 0)
            {
                GridManager.Instance().targetManager.CrushPiece(this);
            }
            if (!isHoldGrid)
            {
                GridManager.Instance().TryAddLastRoundCrush(getGrid());
            }

            targetGrid = findTargetGrid();
            if (targetGrid == null || m_piece == null)
            {
                onDisappear();
                return;
            }
            fly();
        }

        /// <summary>
        /// Strikes the target cell: its highest piece is crushed (a crushed middle piece passes the
        /// hit on to ice beneath), or the bottom obstacle when the cell is empty.
        /// </summary>
        public virtual void hitTarget()
        {
            if (targetGrid == null)
            {
                return;
            }
            if (haveStream && !targetGrid.isObstacle())
            {
                targetGrid.createStream();
            }
            BasePiece target = targetGrid.getHighestPiece();
            if (target != null)
            {
                target.onCrush("Special");
            }
            else if (targetGrid.bottomPiece != null)
            {
                targetGrid.bottomPiece.onCrush("Special");
            }
        }

        private void fly()
        {
            GridManager manager = GridManager.Instance();
            Grid target = targetGrid;
            target.fishCount++;
            manager.runningSpecialCount++;

            Vector3 from = m_piece.transform.position;
            Vector3 to = Common.getPiecePosition(target.x, target.y);
            to.z = from.z;
            if (_spriteRender != null)
            {
                _spriteRender.enabled = false;
            }
            GameObject trail = EffectManager.playEffectByName(effectName, from, Vector3.zero, m_piece);
            GameObject mark = EffectManager.playFishTargetEffect(to);

            // 12 units of distance a second, as the other flying effects, but never under 0.3 s.
            float time = Mathf.Max(0.3f, Vector3.Distance(from, to) / 12f);
            LeanTween.move(m_piece, to, time).setEase(LeanTweenType.easeInQuad).setOnComplete(() =>
            {
                if (trail != null)
                {
                    TSingleton<PrefabPoolManager>.Singleton.DespawnObject(trail, PREFAB_TYPE.EFFECT);
                }
                if (mark != null)
                {
                    TSingleton<PrefabPoolManager>.Singleton.DespawnObject(mark, PREFAB_TYPE.EFFECT);
                }
                playHitEffect(to);
                target.fishCount--;
                hitTarget();
                GridManager.Instance().runningSpecialCount--;
                onDisappear();
            });
        }

        private void playHitEffect(Vector3 position)
        {
            string hitName = EffectManager.getFileNameFromPieceEffctTable(hitEffect);
            if (string.IsNullOrEmpty(hitName))
            {
                return;
            }
            GameObject effect = EffectManager.playEffectByName(hitName, position, Vector3.zero, "board");
            if (effect != null)
            {
                LeanTween.delayedCall(1f, () =>
                {
                    TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
                });
            }
        }

        /// <summary>
        /// Cells not aimed at by another fish, other than its own: those holding a goal of the level
        /// first, then obstacles and ice or popsicles, then plain pieces; one of the best kind at
        /// random.
        /// </summary>
        private Grid findTargetGrid()
        {
            GridManager manager = GridManager.Instance();
            List<string> goals = manager.targetManager.getFishTargets();
            List<Grid> goalGrids = new List<Grid>();
            List<Grid> obstacleGrids = new List<Grid>();
            List<Grid> pieceGrids = new List<Grid>();
            Level level = manager.getLevelConfig();
            for (int i = 0; i < level.getColumn(); i++)
            {
                for (int j = 0; j < level.getRow(); j++)
                {
                    if (!level.isValid(i, j) || (i == x && j == y && !isHoldGrid))
                    {
                        continue;
                    }
                    Grid grid = manager.m_grids[i, j];
                    if (grid.fishCount > 0)
                    {
                        continue;
                    }
                    BasePiece highest = grid.getHighestPiece();
                    bool bottomObstacle = grid.bottomPiece != null && Common.isStringAFishSearchBottomObstacle(grid.bottomPiece.name);
                    if (highest != null && highest.isCrushing)
                    {
                        continue;
                    }
                    if (highest == null && !bottomObstacle)
                    {
                        continue;
                    }
                    if (goals != null && (
                        (highest != null && (goals.Contains(highest.name) || goals.Contains(highest.pieceColor))) ||
                        (grid.bottomPiece != null && goals.Contains(grid.bottomPiece.name))))
                    {
                        goalGrids.Add(grid);
                    }
                    else if (grid.isObstacle() || bottomObstacle)
                    {
                        obstacleGrids.Add(grid);
                    }
                    else if (highest != null && highest.name == "normal")
                    {
                        pieceGrids.Add(grid);
                    }
                }
            }
            List<Grid> pick = goalGrids.Count > 0 ? goalGrids : (obstacleGrids.Count > 0 ? obstacleGrids : pieceGrids);
            if (pick.Count == 0)
            {
                return null;
            }
            return pick[ToolsFunctions.GetRandom(0, pick.Count)];
        }
    }
}
