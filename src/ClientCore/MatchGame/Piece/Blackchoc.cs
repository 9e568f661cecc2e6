/*
 * Defines a single-hit black chocolate obstacle on the middle layer. Normal and special affects
 * both route to onCrush. At hp 0 it shrinks at once, removes itself after the disappear effect,
 * and flags the chocolate and jelly managers.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
	public class Blackchoc : BaseObstacle
	{

		public Blackchoc(int _x, int _y) : base(_x, _y, 1)
		{
			name		= "blackchoc";
			layer		= "middle";
			moveable	= false;
			disappearTime= 0;
			
			id			= 211;
		}

		public override void createPiece()
		{
			refreshPiece();
			base.createPiece();
		}
		
		public override void onCrush(string origin)
		{
            base.onCrush(origin);
			if (hp == 0 && !isCrushing)
			{
				isCrushing = true;
                // A 0.01-second scale to zero hides the piece while the effect plays.
                LeanTween.scale(m_piece, new Vector3(0f, 0f, 1f), 0.01f);
				EffectManager.playChocolateDisappearEffect(Common.getPiecePosition(x, y), () =>
				{
					onDisappear();
				});

				GridManager.Instance().chocManager.haveBlackChocCrushed = true; 
				GridManager.Instance().jellyManager.isChocCrush = true;
			}
			else
				refreshPiece();
		}
		
		public override void onNormalAffect()
		{
			onCrush(string.Empty);
		}
		
		public override void onSpecialAffect()
		{
			onCrush(string.Empty);
		}
		
		public override void refreshPiece()
		{
			if (hp > 0)
			{
				base.refreshPiece();
				pieceColor	= "blackchoc";
				// Each refresh with hp above 0 spawns a new pooled object and places it.
				m_piece     = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("blackchoc", PREFAB_TYPE.PIECE, 1);
                setPosition(x, y);
                refreshComponent();
            }
		}
	}
}
