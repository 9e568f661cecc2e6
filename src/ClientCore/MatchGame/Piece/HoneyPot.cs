/*
 * A honey pot that cracks under hits and, once broken, pours honey onto other pieces. onCrush
 * lowers hp through the base class, plays a crack effect and changes the sprite; at hp 0 it only
 * marks the pot broken. A later CheckCrush sends honey to up to four random uncovered pieces and
 * removes the pot at once. When the last honey lands, the state machine goes back to
 * MainState_CheckAndCrush.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
    /// <summary>
    /// A honey pot, a middle-layer obstacle with hp ("honeyPot_3"). Hits crack it one level at a
    /// time; once broken it stays until the once-a-move check (CheckCrush), which pours its honey
    /// over the board; isHoneyFlying is true while the honey is on its way.
    /// </summary>
    public class HoneyPot : BaseObstacle
    {
        private bool _isHoneyFlying = false;
        private bool _isBroken = false;
        /// <summary>
        /// The most pieces one pot sends honey to; with fewer targets, each of them gets honey.
        /// </summary>
        private const int HONEY_AMOUNT = 4;

        public HoneyPot(int _x, int _y, int _hp) : base(_x, _y, _hp)
        {
            name = "honeyPot";
            layer = "middle";
            moveable = false;
            id = 371;
            refreshPiece();
        }

        public bool isHoneyFlying
        {
            get { return _isHoneyFlying; }
        }

        public bool isBroken
        {
            get { return _isBroken; }
        }

        public override void createPiece()
        {
            m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "honeyPot");
            base.createPiece();
        }

        public override void onCrush(string origin)
        {
            // A broken pot ignores further hits, so hp stops falling and no crack effect plays
            // until CheckCrush.
            if (_isBroken)
            {
                return;
            }
            base.onCrush(origin);
            // hp is clamped to 0 for the effect, so an overkill hit still shows the broken stage.
            EffectManager.playHoneyPotEffect(Common.getPiecePosition(x, y), Mathf.Max(hp, 0), null);
            if (hp <= 0)
            {
                _isBroken = true;
            }
            else
            {
                refreshPiece();
            }
        }

        public override void onNormalAffect()
        {
            onCrush(string.Empty);
        }

        /// <summary>
        /// A pot that is still whole waits; a broken one pours its honey.
        /// </summary>
        public void CheckCrush()
        {
            if (!_isBroken || isCrushing)
            {
                return;
            }
            // Setting isCrushing first means a second CheckCrush call returns without pouring
            // again.
            isCrushing = true;
            List<Point> list = getHoneyTargets();
            int count = Mathf.Min(list.Count, HONEY_AMOUNT);
            int left = count;
            _isHoneyFlying = count > 0;
            for (int i = 0; i < count; i++)
            {
                // Partial shuffle: each pick comes from slots i and up, and slot i's cell moves
                // into the picked slot. With 6 targets and a count of 4, this gives 4 distinct
                // cells.
                int pick = ToolsFunctions.GetRandom(i, list.Count);
                Point to = list[pick];
                list[pick] = list[i];
                // The mark keeps the cell out of getHoneyTargets for any other pot checked before
                // this honey lands. The callback clears it before crushing.
                getGridAt(to).middlePiece.isCrushing = true;
                EffectManager.playFlyingEffect(Common.getPiecePosition(x, y), Common.getPiecePosition(to.x, to.y), "E_honey", null, arg =>
                {
                    BasePiece piece = getGridAt(to).middlePiece;
                    piece.isCrushing = false;
                    piece.onCrush("Special");
                    // Only the last landing clears the flag and changes state. With no targets, no
                    // callback is made and the state is not changed here.
                    if (--left == 0)
                    {
                        _isHoneyFlying = false;
                        GridManager.Instance().main.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
                    }
                });
            }
            // The pot leaves before its honey lands; the callbacks read cells through getGridAt,
            // not through this pot.
            onDisappear();
        }

        /// <summary>
        /// The pieces the honey may land on: uncovered pieces whose name the honey takes
        /// (Common.isPiece_CanhoneyPot).
        /// </summary>
        private List<Point> getHoneyTargets()
        {
            List<Point> list = new List<Point>();
            Level level = GridManager.Instance().getLevelConfig();
            for (int i = 0; i < level.getColumn(); i++)
            {
                for (int j = 0; j < level.getRow(); j++)
                {
                    Grid grid = level.isValid(i, j) ? GridManager.Instance().m_grids[i, j] : null;
                    if (grid != null && grid.topPiece == null && grid.middlePiece != null && !grid.middlePiece.isCrushing
                        && Common.isPiece_CanhoneyPot(grid.middlePiece.name))
                    {
                        list.Add(new Point(i, j));
                    }
                }
            }
            return list;
        }

        private static Grid getGridAt(Point p)
        {
            return GridManager.Instance().m_grids[p.x, p.y];
        }

        public override void refreshPiece()
        {
            if (hp <= 0 || m_piece == null)
            {
                return;
            }
            pieceColor = "honeyPot_" + hp;
            // hp picks the sprite, so hp 3 shows sprites[2]; a shorter list keeps the old sprite.
            if (spriteList != null && spriteRender != null && spriteList.sprites.Length >= hp)
            {
                spriteRender.sprite = spriteList.sprites[hp - 1];
            }
        }
    }
}
