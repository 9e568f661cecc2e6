/*
 * Models a layered cloud obstacle whose prefab is chosen by its remaining hp and rebuilt after
 * each hit. Every crush runs the base crush first. Then it either plays the hit effect, rebuilds
 * the prefab and shakes it, or, once hp is gone, plays a final effect and calls onDisappear after
 * 0.4 seconds. A hit that leaves exactly one hp also fires a fish rocket from the cloud's cell.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece {


public class Cloud : BaseObstacle {
	public Cloud(int _x,int _y,int _hp) : base(_x,_y,_hp) {
		name = "yun";
		layer = "middle";
		moveable = false;
		disappearTime = 0;
			
			refreshPiece();
			id = 261;
	}
	
	public override void createPiece () {
	}
	
	private void fireRocket() {
		// Creates a fish of a random piece type on the cloud's own cell, sets noEffect and
		// isHoldGrid on it, and crushes it straight away with origin "Special".
		BasePiece rocket = PieceCreater.createPieceByConfigName(GridManager.Instance().pieceControl.getRandomType() + "_fish", x, y);
		((Fish)rocket).hitEffect = PIECE_EFFCT_TYPE.FISH_HIT_COLOR;
		rocket.noEffect = true;
		rocket.isHoldGrid = true;
		rocket.onCrush("Special");
		EffectManager.playWeeklyRocketCollectEffect(Common.getPiecePosition(x, y), false);
	}
	
	public override void onCrush(string origin) {
		base.onCrush(origin);
		if (hp <= 0 && isCrushing == false) {
			isCrushing = true;
			// Shrinks the sprite at once so that only the cloud effect, which is handed the
			// current sprite, is seen; the effect's completion callback restores the scale.
			LeanTween.scale(m_piece, new Vector3(0, 0, 1),
				0);

			EffectManager.playWeeklyRocketCloudEffect(Common.getPiecePosition(x , y), m_piece.GetComponent<SpriteRenderer>().sprite, () => {
				LeanTween.scale(m_piece, new Vector3(1, 1, 1),
					.01f);
			});

			LeanTween.delayedCall(.4f, ()=>{
				onDisappear ();
			});

		} else if (hp > 0) {
			refreshPiece();
			EffectManager.playWeeklyRocketCloudEffect(Common.getPiecePosition(x , y), m_piece.GetComponent<SpriteRenderer>().sprite, () => {
				LeanTween.scale(m_piece, new Vector3(1, 1, 1),
					.01f);
			});

			if (hp == 1)
			{
				fireRocket();
			}

			Common.shakeGameObject(m_piece, m_piece.transform.position, 0.06f, 0.05f, 3);
		}
		TSingleton<AudioMain>.Singleton.eventInit(AudioType.BOX_DEFRAUD);
	}

	public override void onNormalAffect () {
		onCrush (string.Empty);
	}
	
	public override void refreshPiece() {
		base.refreshPiece ();
		
		if (hp > 0) {
			pieceColor = "yun_" + hp;
			m_piece = TSingleton<RPrefab>.Singleton.Instantiate ("Prefabs/Objects", "yun_0"+hp);
			_spriteRender = m_piece.GetComponent<SpriteRenderer>();
			m_piece.transform.localScale = new Vector3(1, 1, 1);
			setPosition ( x,  y);
		}
	}
}


}
