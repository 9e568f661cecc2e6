/*
 * Defines a multi-hit cake on the top layer that shows one sprite per remaining hp. At hp 0 a
 * crush removes it; otherwise the crush updates its sprite and shakes it. Each crush also plays a
 * crush effect chosen by hp.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
	public class Cake : BaseObstacle
	{
		public Cake(int _x, int _y, int _hp) : base(_x, _y, _hp)
		{
			name		= "cake";
			layer		= "top";
			moveable	= false;
			
			id			= 101;
		}

		public override void createPiece()
		{
			pieceColor	= "cake_" + hp;
            m_piece     = TSingleton<PrefabPoolManager>.Singleton.SpawnObject("cake", PREFAB_TYPE.PIECE, 1);
			base.createPiece();
			refreshPiece();
		}
		
		public override void onCrush(string origin)
		{
			base.onCrush(origin);
			if (hp <= 0 && !isCrushing)
			{
				isCrushing = true;
				onDisappear();
			}
			else if (hp > 0)
			{
				refreshPiece();
				shakePiece();
            }
			// The effect also plays at hp 0, but not once hp has gone below zero.
			if (hp >= 0)
                playCrushEffect();
		}

        public override void onNormalAffect()
        {
            onCrush(string.Empty);
        }
		
		public void playCrushEffect()
		{
			SoundManager.instance.PlayAudio(36, 0f);
			// The effect name comes from PieceEffctTable row 70 plus hp, so hp 2 reads row 72. The
			// effect returns to the pool after a one-second z move to its own position, which
			// serves as a timer.
			GameObject	effect	= EffectManager.playEffectByName(TSingleton<TableDB>.Singleton.PieceEffctTable[70+hp].m_PieceEffectName, Common.getPiecePosition(x, y) + new Vector3(0, 0, -0.1f), Vector3.zero, GameObject.Find("board/pieces"));
			LeanTween.moveZ(effect, effect.transform.position.z, 1f).setOnComplete(() =>
			{
                TSingleton<PrefabPoolManager>.Singleton.DespawnObject(effect, PREFAB_TYPE.EFFECT);
			});
		}
		
		
		public void shakePiece()
		{
			Vector3		pos		= m_piece.transform.position;
			float		shake	= 0.02f;
			// Four swings of 0.02 units last 0.06, 0.06, 0.1 and 0.1 seconds, followed by 0.1
			// seconds back to the starting position, about 0.42 seconds in all.
			LeanTween.move(m_piece, pos + new Vector3(-shake, 0, 0), 0.06f).setOnComplete(() =>
			{
				LeanTween.move(m_piece, pos + new Vector3(shake, 0, 0), 0.06f).setOnComplete(() =>
				{
					LeanTween.move(m_piece, pos + new Vector3(-shake, 0, 0), 0.1f).setOnComplete(() =>
					{
						LeanTween.move(m_piece, pos + new Vector3(shake, 0, 0), 0.1f).setOnComplete(() =>
						{
							LeanTween.move(m_piece, pos, 0.1f);
						});
					});
				});
			});
		}
		
		public override void refreshPiece()
		{
			if (hp > 0)
			{
				pieceColor		= "cake_" + hp;
                spriteRender.sprite = spriteList.sprites[hp - 1];
			}
		}
	}
}
