/*
 * Models a top-layer obstacle with one hp that idles with a randomly timed breathing animation and
 * can jump onto a neighbouring cell. The constructor starts a self-rescheduling loop:
 * startBreathLoop waits a multiple of 60 frames, and startBreath plays one breath if the piece is
 * idle and then schedules the next. The loop ends once isRemoved is set by a crush or by
 * removeFromWeeklyMatch. jump moves the piece to a random eligible neighbour. When the jump effect
 * ends, it puts the main state machine into the check-and-crush state.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore.MatchGame.Piece {


public class Coom : BaseObstacle
{
    private GameObject breathEffect;
    private bool isBreathing;
    private bool _isJumping;
    private bool isRemoved;

    public Coom(int _x, int _y) : base(_x, _y, 1)
    {
        this.name = "coom";
        this.layer = "top";
        this.moveable = false;
        this.pieceColor = "coom";
        this.disappearTime = 0f;
        this.id = 251;
        this.setPosition(this.x, this.y);
        this.refreshComponent();
        this.startBreathLoop();
    }

    public override void createPiece()
    {
        this.m_piece = EffectManager.playCoomIdleEffect(Common.getPiecePosition(this.x, this.y));
        base.createPiece();
    }

    public void jump()
    {
        if (!this._isJumping && !base.isCrushing)
        {
            Debug.LogFormat("jumping:{0},{1}", new object[] { this.x, this.y });
            List<Point> candidates = new List<Point>();
            GridManager instance = GridManager.Instance();
            for (int i = 0; i < 4; i++)
            {
                Point neighbour = Constants.direction_offset[i] + new Point(this.x, this.y);
                // A neighbour qualifies when it lies inside the level and has a highest piece that
                // is neither bees nor another coom, and when the cell is not an obstacle.
                if (((instance.getLevelConfig().isValid(neighbour.x, neighbour.y) && (instance.m_grids[neighbour.x, neighbour.y].getHighestPiece() != null)) && ((instance.m_grids[neighbour.x, neighbour.y].getHighestPiece().name != "bees") && (instance.m_grids[neighbour.x, neighbour.y].getHighestPiece().name != "coom"))) && !instance.m_grids[neighbour.x, neighbour.y].isObstacle())
                {
                    candidates.Add(neighbour);
                }
            }
            // With no qualifying neighbour the call does nothing, and the piece stays and keeps
            // breathing.
            if (candidates.Count > 0)
            {
                this._isJumping = true;
                this.stopBreath();
                this.m_piece.transform.localScale = new Vector3(0f, 0f, 0f);
                Point target = candidates[ToolsFunctions.GetRandom(0, candidates.Count)];
                // The grid's top slot is moved before the animation starts, so the board holds the
                // coom on its new cell while it is still flying; its scale was set to zero above
                // so that only the jump effect is visible.
                instance.m_grids[this.x, this.y].topPiece = null;
                this.x = target.x;
                this.y = target.y;
                instance.m_grids[this.x, this.y].topPiece = this;
                this.refreshComponent();
                EffectManager.playCoomJumpEffect(this.m_piece.transform.position, Common.getPiecePosition(target.x, target.y), delegate {
                    this.setPosition(this.x, this.y);
                    this.m_piece.transform.localScale = new Vector3(1f, 1f, 1f);
                    this._isJumping = false;
                    GridManager.Instance().main.GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
                });
            }
        }
    }

    public override void onCrush(string origin)
    {
        base.onCrush(origin);
        if ((this.hp <= 0) && !base.isCrushing)
        {
            base.isCrushing = true;
            this.stopBreath();
            // Setting isRemoved ends the breath loop at its next tick; the shrink hides the piece
            // while the disappear effect plays, and onDisappear runs when that effect completes.
            this.isRemoved = true;
            LeanTween.scale(this.m_piece, new Vector3(0f, 0f, 1f), 0.01f);
            EffectManager.playCoomDisappearEffect(Common.getPiecePosition(this.x, this.y), () => this.onDisappear());
        }
    }

    public override void onNormalAffect()
    {
        this.onCrush(string.Empty);
    }

    public void removeFromWeeklyMatch()
    {
        this.stopBreath();
        this.isRemoved = true;
    }

    private void startBreath()
    {
        if (!this.isRemoved)
        {
            if (((!base.isCrushing && !this.isBreathing) && (!this._isJumping && (this.m_piece != null))))
            {
                this.isBreathing = true;
                this.breathEffect = EffectManager.playCoomBreathEffect(this.m_piece, Vector3.zero, delegate {
                    this.isBreathing = false;
                    this.m_piece.transform.Find("heiqiu-heiqiu_budong_01").localScale = new Vector3(1f, 1f, 1f);
                });
                // Hides the still child sprite while the breath effect plays; the effect's
                // completion callback shows it again and clears isBreathing.
                this.m_piece.transform.Find("heiqiu-heiqiu_budong_01").localScale = new Vector3(0f, 0f, 0f);
            }
            this.startBreathLoop();
        }
    }

    private void startBreathLoop()
    {
        FrameScheduler.Instance().add(60 * ToolsFunctions.GetRandom(3, 6), delegate {
            this.startBreath();
        });
    }

    private void stopBreath()
    {
        if (this.isBreathing || (this.breathEffect != null))
        {
            // Cancelling with the completion flag runs the breath callback, which restores the
            // still sprite and clears isBreathing.
            LeanTween.cancel(this.breathEffect, true);
        }
    }

    public bool isJumping
    {
        get
        {
            return this._isJumping;
        }
    }
    
    
}


}
