/*
 * Top-layer lock that sits over a cell's middle piece. It copies that piece's type, forwards
 * special conversions to it, and disappears through an effect once its hit points run out.
 */
using UnityEngine;
using System;

namespace ClientCore.MatchGame.Piece
{
    public class Lock : BaseObstacle
    {
        public Lock(int _x, int _y) : base(_x, _y, 1)
        {
            name = "lock";
            layer = "top";
            moveable = false;
            // Reads the middle piece of its own cell, so a lock must be built after that cell's
            // middle piece exists.
            refreshType();
            id = 141;
        }

        private void refreshType()
        {
            setType(GridManager.Instance().m_grids[x, y].middlePiece.Type());
        }

	    /// <summary>
	    /// A special conversion goes to the locked middle piece; the lock itself is unchanged.
	    /// </summary>
	    public override void ToSpecial (string _name)
	    {
            if (getGrid().middlePiece != null)
            {
                getGrid().middlePiece.ToSpecial(_name);
            }	
        }

        public override void createPiece()
        {
            refreshPiece();
            base.createPiece();
        }

        public override void onCrush(string origin)
        {
            base.onCrush(origin);
            // isCrushing keeps repeated crushes at zero hp from playing the disappear effect
            // twice. Scale zero hides the lock until onDisappear runs in the callback.
            if (hp <= 0)
            {
                if (!isCrushing)
                {
                    isCrushing = true;
                    m_piece.transform.localScale = Vector3.zero;

                    EffectManager.playLockDisappearEffect(Common.getPiecePosition(x,y), () =>
                    {
                        onDisappear();
                    });
                }
            }
        }
        
        /// <summary>
        /// The prefab is rebuilt only while hp is above zero.
        /// </summary>
        public override void refreshPiece()
        {
            if (hp > 0)
            {
                base.refreshPiece();
                pieceColor = "lock";
                m_piece = TSingleton<RPrefab>.Singleton.Instantiate("Prefabs/Objects", "lock");
                setPosition(x, y);
				m_piece.transform.localScale = new Vector3 (1, 1, 1);
            }
        }
    }
}
