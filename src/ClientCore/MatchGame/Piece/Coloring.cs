/*
 * Models a colour bomb that, when crushed, hits every piece of its own colour and of one other
 * random colour before crushing itself. The first onCrush sends the same-colour event and
 * schedules a second onCrush after a delay scaled to the number of hits. That second call, with
 * noEffect set, takes the plain base crush. GridManager.runningSpecialCount is raised on each of
 * the two entries and lowered once in each path, so it returns to its starting value when the
 * sequence ends.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore.MatchGame.Piece {

 
public class Coloring : NormalPiece {
	GameObject effect; 

	GameObject effectBg;  

	public string searchColor;

	public Coloring(int _x,int _y,string color) : base(_x, _y, color){
		name = "coloring";
		searchColor = pieceColor;
		specialScore = Constants.score_special_coloring;
		m_piece = TSingleton<RPrefab>.Singleton.Instantiate ("Prefabs/Objects", "bigboom_" + pieceColor);
		_animator = m_piece.GetComponentInChildren<Animator>(true);
		setPosition( x, y  );
		
		createEffect();
		createEffectBg();
	}

	/// <summary>
	/// Attaches a hint effect at the piece's position and parents it to the piece so that it
	/// follows the piece's moves.
	/// </summary>
	void createEffect(){
		effect = EffectManager.initEffectByName("E_liugeyuansuxiaochutishi_guanqiuban" );
		effect.transform.position = getGameObject().transform.position ;
		effect.transform.SetParent(getGameObject().transform ); 
	} 

	void createEffectBg(){
		effect = EffectManager.initEffectByName("E_xiaochutishi_yuansudi_liuge" );
		effect.transform.position = getGameObject().transform.position  + new Vector3(0, 0, 0.1f) ;
		effect.transform.SetParent(getGameObject().transform ); 
	} 
	
	public override void createPiece () {

	}

	public override void onCrush(string origin) {

		if(isCrushing == false){

			GridManager gridManager = GridManager.Instance ();
			gridManager.runningSpecialCount ++;
			
			if(noEffect == false){ 
				// Rerolls until a colour differs from the piece's own, so the two colours searched for are
				// distinct.
				while(searchColor == pieceColor){
					searchColor = GridManager.Instance().pieceControl.getRandomType();
				}
				
				string[] colors = {searchColor , pieceColor };
				List<Vector2> hitPositions =  SendEvent.sendEventToSameColor(x, y , "Coloring" , GridManager.Instance().m_grids[x , y].haveStream() , 0.2f , colors );
				
				// The delay is 12 frames per hit position plus 30, so five hits wait 90 frames.
				FrameScheduler.Instance().add ( hitPositions.Count * 12 +30, ()=>{
					// Runs while isCrushing is still false, which re-enters onCrush; noEffect is
					// set first so that it reaches the base crush instead of a second search.
					noEffect = true;
					this.onCrush(origin);
					isCrushing = true;

					GridManager.Instance().dropLock = false;

					
					GridManager.Instance ().runningSpecialCount --;
				} ); 
			}else{

				isCrushing = false;
				base.onCrush(origin);
				
				GridManager.Instance ().runningSpecialCount --;
			}
		}

	} 
}


}
