using System;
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
            if (_isBroken)
            {
                return;
            }
            base.onCrush(origin);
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
            // Where the honey goes and what it does to the pieces it reaches is written by the
            // obstacles issue.
            throw new NotImplementedException("HoneyPot.CheckCrush: pouring the honey of a broken pot");
        }

        public override void refreshPiece()
        {
            if (hp <= 0 || m_piece == null)
            {
                return;
            }
            pieceColor = "honeyPot_" + hp;
            if (yx != null && spriteRender != null && yx.sprites.Length >= hp)
            {
                spriteRender.sprite = yx.sprites[hp - 1];
            }
        }
    }
}
