/*
 * Animates a bees obstacle on the top layer that breathes at random intervals and can hop to a
 * neighbouring cell. A self-rescheduling frame timer drives the breathing until the bees are
 * removed. jump moves the grid reference and the coordinates at once, lets the animation catch up,
 * then switches the main state machine to its check-and-crush state. A final crush hands the piece
 * and its shake effect to the grid's beesManager rather than removing it in this class.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ClientCore.MatchGame.Piece
{
    public class Bees : BaseObstacle
    {
        private GameObject  breathEffect;
        private bool        isBreathing;
        private bool        _isJumping;
        private bool        isRemoved;

        public Bees(int _x, int _y) : base(_x, _y, 1)
        {
            name = "bees";
            layer = "top";
            moveable = false;
            pieceColor = "bees";
            disappearTime = 0f;
            m_piece = EffectManager.playBeesIdleEffect(Common.getPiecePosition(x, y));
           
            id = 351;

            setPosition(x, y);
            refreshComponent();
            startBreathLoop();
        }

        public bool isJumping
        {
            get
            {
                return _isJumping;
            }
        }

        /// <summary>
        /// m_piece is built from an effect in the constructor, so creating it from a prefab is
        /// skipped.
        /// </summary>
        public override void createPiece()
        {

        }

        public void jump()
        {
            if (!_isJumping && !isCrushing)
            {
                List<Point>     candidates      = new List<Point>();
                GridManager     manager         = GridManager.Instance();
                for (int i = 0; i < 4; ++i)
                {
                    Point     point           = Constants.direction_offset[i] + new Point(x, y);
                    // A neighbour qualifies when it lies on the board, holds a piece that is
                    // neither bees nor coom, and its cell is not an obstacle.
                    if (manager.getLevelConfig().isValid(point.x, point.y) && manager.m_grids[point.x, point.y].getHighestPiece() != null && manager.m_grids[point.x, point.y].getHighestPiece().name != "bees" && manager.m_grids[point.x, point.y].getHighestPiece().name != "coom" && !manager.m_grids[point.x, point.y].isObstacle())
                        candidates.Add(point);
                }
                if (candidates.Count > 0)
                {
                    _isJumping      = true;
                    stopBreath();

                    // The sprite is hidden at scale zero while the jump effect plays, and it is
                    // restored in the callback.
                    m_piece.transform.localScale    = new Vector3(0f, 0f, 0f);
                    Point     point   = candidates[ToolsFunctions.GetRandom(0, candidates.Count)];
                    // Grid ownership and x, y move before the animation, so board logic sees the
                    // bees on the new cell at once.
                    manager.m_grids[x, y].topPiece  = null;
                    x = point.x;
                    y = point.y;
                    manager.m_grids[x, y].topPiece  = this;
                    refreshComponent();
                    EffectManager.playBeesJumpEffect(m_piece.transform.position, Common.getPiecePosition(point.x, point.y), () =>
                    {
                        setPosition(x, y);
                        m_piece.transform.localScale = new Vector3(1f, 1f, 1f);
						_isJumping        = false;

                        GridManager.Instance().main.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
                    });
                }
            }
        }

        public override void onCrush(string origin)
        {
            base.onCrush(origin);
            // The final crush is ignored once the level target is finished.
            if (hp <= 0 && !isCrushing && !gridManager.targetManager.isFinishTarget)
            {
                isCrushing = true;
                stopBreath();
                isRemoved = true;

                GridManager.Instance().beesManager.isOnCrush = true;
                GridManager.Instance().beesManager._beesPiece.Add(GridManager.Instance().m_grids[x, y].topPiece);
                gridManager.beesManager._effect.Add(EffectManager.playBeesShakeEffect(m_piece.transform.position, Vector3.zero, () =>
                {
                }));
            }
        }

        private void startBreath()
        {
            if (!isRemoved)
            {
                if (!isCrushing && !isBreathing && !_isJumping && m_piece != null)
                {
                    isBreathing = true;
                    breathEffect    = EffectManager.playBeesBreathEffect(m_piece, Vector3.zero, () =>
                    {
                        isBreathing = false;
                        m_piece.transform.Find("Bees-Bees_budong_01").localScale = new Vector3(1f, 1f, 1f);
                    });
                    // The idle child is hidden while the breath effect plays in its place.
                    m_piece.transform.Find("Bees-Bees_budong_01").localScale = new Vector3(0f, 0f, 0f);
                }

                // This is rescheduled on every call while the bees remain, even when the round was
                // skipped for a jump or an ongoing breath, so only isRemoved ends the loop.
                startBreathLoop();
            }
        }

        private void startBreathLoop()
        {
            // Waits 60 frames times a random value from GetRandom(3, 6); for example, a value of 3
            // gives 180 frames.
            FrameScheduler.Instance().add(60 * ToolsFunctions.GetRandom(3, 6), () =>
            {
                startBreath();
            });
        }

        private void stopBreath()
        {
            if (isBreathing || breathEffect != null)
            {
                // Passing true runs the breath effect's completion callback, which clears
                // isBreathing and shows the idle child again.
                LeanTween.cancel(breathEffect, true);
            }
        }
    }
}
