/*
 * Models a fish that carries a special payload and releases it at the cell it hits. The
 * constructor stores the payload and direction, and createEffect chooses the fish's effect name
 * and id from them. hitTarget runs when the fish reaches targetGrid. It spreads a stream to that
 * cell when the fish carries one and the cell is not an obstacle, then fires the row, column,
 * round or X event along with its matching effect.
 */
using UnityEngine;

namespace ClientCore.MatchGame.Piece {


public class CombianFish : Fish{
	GameObject arrow;
	public string special;
	public bool vertical;
	public CombianFish(int _x, int _y,string color,string _special,bool isVertical ) : base(_x , _y , color){
		special = _special;
		name = "fish";
		specialScore = 0;
		vertical = isVertical;

		setPosition( x, y  );
		
		createEffect( );
	}
	
	void createEffect(){
		
		// Only "striped" and "wrapped" set effectName and id: a striped fish whose Type() is 2
		// gets id 52 and a wrapped one gets 62; any other value leaves both unchanged.
		switch (special) {
		case "striped":
			effectName = vertical ? "E_huojian_s" : "E_huojian_h";  
			id = 50 + Type();
			break;
		case "wrapped":
			effectName = "E_huojian_b";  
			id = 60 + Type();
			break;
		}
	}
	
	public override void createPiece () {

	}
	
	void createStripedEffect(){
		// Attaches a direction hint offset 0.1 on z from the piece and parents it so it moves with
		// the piece; a null result is skipped.
		arrow = EffectManager.initEffectByName(vertical ? "E_suxiao_tishi" : "E_hengxiao_tishi");
		if (arrow != null) {

			arrow.transform.position = getGameObject().transform.position  - new Vector3(0, 0, 0.1f) ;
			arrow.transform.SetParent(getGameObject().transform ); 
		}

	} 
	
	void createXshapeEffect(){
		arrow = EffectManager.initEffectByName("E_Xxiao_tishi" );
		
		arrow.transform.position = getGameObject().transform.position - new Vector3(0, 0, 0.1f) ;
		arrow.transform.SetParent(getGameObject().transform );  
	}


	public override void hitTarget(){


			if (haveStream && !targetGrid.isObstacle()) {
				targetGrid.createStream ();
			}
			switch (special) {
			case "striped":
				if (vertical == false) {
					SendEvent.sendEventToRow (targetGrid.x, targetGrid.y, "Striped"); 
					EffectManager.playStripedEffect (Common.getPiecePosition (targetGrid.x, targetGrid.y), false ,Type()); 
				} else {
					SendEvent.sendEventToColumn (targetGrid.x, targetGrid.y,"Striped"); 
					EffectManager.playStripedEffect (Common.getPiecePosition (targetGrid.x, targetGrid.y), true , Type()); 
				}
				break;  
			case "wrapped":
				// Passes 1 as the radius around the target, together with the fish's colour and
				// stream flag.
				SendEvent.sendEventToRound (targetGrid.x, targetGrid.y, 1, "Wrapped", pieceColor, haveStream);
				EffectManager.playWrappedEffect (Common.getPiecePosition (targetGrid.x, targetGrid.y));
				getGameObject ().GetComponent<SpriteRenderer> ().enabled = true;
				break;
			case "xshape":
				SendEvent.sendEventToX (targetGrid.x, targetGrid.y , "Xshape", pieceColor);
				EffectManager.playXshapeEffect (Common.getPiecePosition (targetGrid.x, targetGrid.y) , true );
				EffectManager.playXshapeEffect (Common.getPiecePosition (targetGrid.x, targetGrid.y) , false );

				break;
			} 
	}
} 
}
