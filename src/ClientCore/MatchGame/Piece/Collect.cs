/*
 * Models a movable collectable that scores only when it lands on one of the level's pocket cells.
 * Its onCrush is empty, so ordinary matches never remove it. Instead, onLanded calls dropOut,
 * which slides the piece half a gap downward. It then runs onDisappear to add the score, report
 * the crush, destroy the object and clear the grid's middle slot.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece {


public class Collect : BasePiece{
	
	public Collect(int _x,int _y,int type) {
		x = _x;  y = _y;
		
		crushScore = Constants.score_collect_drop_out;
		moveable = true;
		isObstacle = true;
		name = "collect";
		layer = "middle";
		pieceColor = "collect";

		createPiece();
		id = 201;
		
	}
	
	public override void createPiece () {
		m_piece = TSingleton<RPrefab>.Singleton.Instantiate ("Prefabs/Objects", pieceColor);
		
		setPosition ( x,  y); 
		
		EffectManager.playCollectEffect( Common.getPiecePosition(x , y), m_piece);
		
		base.createPiece ();
		
	}
	
	public void dropOut(){
		for(int i=0;i<GridManager.Instance().level.config.pocketType.Length;i++){
			// Pocket positions are stored row first: postion[1] is compared with x and postion[0]
			// with y.
			if(getGrid().middlePiece.x == GridManager.Instance().level.config.pocketType[i].postion[1] &&
				getGrid().middlePiece.y ==  GridManager.Instance().level.config.pocketType[i].postion[0]){
				LeanTween.move(m_piece, m_piece.transform.position + new Vector3(0, -Constants.gap/2, 0), 
				               Constants.pieceDisappearTime).setEase(LeanTweenType.easeOutQuad).
				setOnComplete(()=>{
					onDisappear();
				});
				SoundManager.instance.PlayAudio(42);
			}
		}
	}
	
	public override void onCrush(string origin) {
	}
	
	void onDisappear() {
		string[] info = new string[4]{name, "1", x.ToString(), y.ToString()};
		GridManager.Instance().targetManager.addScore(crushScore, info);
		GridManager.Instance().targetManager.CrushPiece(this);
		UnityEngine.Object.Destroy(m_piece);
		GridManager.Instance().m_grids[x, y].middlePiece = null;
	}
	
	public override void onLanded () {
		base.onLanded();
		dropOut();
	}
}


}
