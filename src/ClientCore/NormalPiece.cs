/*
 * Models one colored board piece: the constructor sets default flags, derives the piece type from
 * the color, spawns the visual from a pool and places it at its grid cell. A crush runs only once
 * per piece, guarded by isCrushing. It records the grid, notifies neighbors, and then calls
 * onDisappear either at once or after a pulse animation. onDisappear picks a slide, hold or
 * shrink-and-fade animation and schedules an action that releases the visual, clears the grid slot
 * and may spawn a special piece. Score is added only when no special piece is being created.
 */
using UnityEngine;
using System;

namespace ClientCore
{
public class NormalPiece : BasePiece
{
	/// <summary>
	/// The (-1,-1) sentinel means no slide target; onDisappear compares against it to choose the
	/// slide branch.
	/// </summary>
	public Vector2 movePosition = new Vector2(-1,-1);
	/// <summary>
	/// A non-empty value makes onDisappear hold the piece in place, play the create-special effect,
	/// skip scoring and spawn a special piece of this type.
	/// </summary>
	public string specialType = string.Empty;

	public NormalPiece(int _x,int _y,string color) : base()
	{
		x = _x;
		y = _y;
		hp = 1;
		crushScore = 0;
		moveable = true;
		isCrushing = false;
		_isDroping = false;
		isObstacle = false;
		this.noEffect = false;
		this.needSecondEffect = false;
		this.haveStream = false;
		this.pieceColor = color;
		this.name = "normal";
		this.layer = "middle";
		// The type must be set before createPiece, which looks up the prefab in PieceTable by
		// Type().
		this.setType(Common.getPieceTypeByColor (color));
		this.createPiece ();
		this.id = this.Type();
	}

	/// <summary>
	/// specialScore takes priority over crushScore, and either is multiplied by the combo with a
	/// floor of 1: crushScore 60 with combo 0 gives 60, and with combo 3 gives 180.
	/// </summary>
	void addScore()
	{
		if (specialScore > 0) {
			string[] score_map_data = new string[]{this.pieceColor,"1",x.ToString(),y.ToString()};
			GridManager.Instance().targetManager.addScore(specialScore * Mathf.Max(1,GridManager.Instance().comboManager.getCombo()),score_map_data);
		}
		else if(crushScore > 0){
			string[] score_map_data = new string[]{this.pieceColor,"1",x.ToString(),y.ToString()};
			GridManager.Instance().targetManager.addScore(crushScore * Mathf.Max(1,GridManager.Instance().comboManager.getCombo()),score_map_data);
		}
	}

	public override void createPiece()
	{
		this.m_piece = TSingleton<PrefabPoolManager>.Singleton.SpawnObject (TSingleton<TableDB>.Singleton.PieceTable [Type ()].m_PiecePrefab, PREFAB_TYPE.PIECE, 1);
		SpriteRenderer sp = m_piece.GetComponentInChildren<SpriteRenderer>();
		// Pooled objects can come back disabled or faded, since onDisappear fades alpha to 0
		// before despawning, so visibility and full alpha are restored here.
		if(!sp.enabled){
			sp.enabled = true;
		}
		Color c = sp.color;
		sp.color = new Color(c.r,c.g,c.b,1);
		setPosition (x, y);
		base.createPiece ();
	}

	public override void onColoring(string color)
	{
		this.pieceColor = color;
		this.setType(Common.getPieceTypeByColor (color));
		this.refreshPiece ();
	}

	public override void onCrush (string origin)
	{	
        // This is checked before isCrushing is set, so only the first Special crush of a
        // non-striped piece counts.
        if (PlayerData.instance.IsJuiceActiveOpen && origin.Equals("Special") && !isCrushing && !this.pieceColor.Equals("striped"))
        {
            TSingleton<UIManager>.Singleton.OnDataChange("JuiceFestival", "add", 1);
        }
		// Repeated crush calls on the same piece do nothing after the first.
		if (isCrushing == false) {
			GridManager.instance.TryAddLastRoundCrush(getGrid());
			isCrushing = true;
			if(getGrid() != null&&getGrid().isPort){
				getGrid().portSpeed = 0;
			}
			base.onCrush (origin);
			// Neighbors receive the origin with "Affect" appended, so "Special" becomes
			// "SpecialAffect".
			SendEvent.sendEventToNeighbors (x, y, origin + "Affect");
			// The flag is one-shot: it is cleared here, and the piece disappears without the pulse
			// animation.
			if(GamePanelControl.instance.isShouJi){
				onDisappear();
				GamePanelControl.instance.isShouJi = false;
			}else{
				LeanTween.scale( m_piece,new Vector3(1.8f,1.8f,1.8f),0.3f).setEase(LeanTweenType.easeInQuad).setLoopPingPong(1);
				LeanTween.scale( m_piece,new Vector3(0f,0f,0f),0.3f).setEase(LeanTweenType.easeInQuad).setLoopPingPong(1);
				FrameScheduler.instance.add(4, () => {	
					onDisappear();
				});
			}
        }
			
	}

	protected void onDisappear()
	{
		if(m_piece != null)
		{
			// Pieces whose name contains "fish" get no delay at all.
			float delayTime = this.specialType != string.Empty ? Constants.specialPieceDisappearTime : Constants.pieceDisappearTime;
			if(this.name.Contains("fish"))
			{
				delayTime = 0;
			}
			if(m_piece != null && name != "fish" && name != "bomb" && !isCollectPiece)
			{
				// The z move does not change position; it serves as a timer that fires the crush
				// effect 0.12s before the delay ends.
				LeanTween.moveZ(m_piece,m_piece.transform.position.z,delayTime-0.12f).setOnComplete(()=>
                {
					if(!noEffect)
					{
						EffectManager.playNormalCrushEffect(Type(),Common.getPiecePosition(x,y));
					}
				});
			}
			Grid grid = GridManager.Instance().m_grids[x,y];
			// Cancels leftover tweens and resets the scale so the object can be reused. Pooled
			// "normal" objects are despawned and other objects destroyed, the grid slot is cleared
			// unless the piece holds it, and then the pending special piece is spawned.
			Action action = ()=>
            {
                Debug.Log("disapper time:" + Time.time);
				_animator.SetInteger("State",0);
				if(LeanTween.isTweening( m_piece))
				{
					LeanTween.cancel(m_piece);
				}
				m_piece.transform.localScale = new Vector3(1,1,1);
				if(this.name == "normal" ) {
					TSingleton<PrefabPoolManager>.Singleton.DespawnObject(m_piece,PREFAB_TYPE.PIECE);
				}else{
					GameObject.Destroy( m_piece);
				}
				if(!isHoldGrid)
				{
					grid.middlePiece = null;
                    Debug.Log("Step 1:Set Middle Piece:" + Time.time);
				}
				if(this.specialType != string.Empty)
				{
					SpecialPiece.createSpecialPiece (new Vector2(grid.x,grid.y),this.specialType,this.pieceColor);
				}
				this.specialType = string.Empty;
			};
			if( name != "fish"&&specialType == string.Empty && !Common.isVector2Same(movePosition,new Vector2(-1,-1)))
			{
				LeanTween.move(m_piece,movePosition,delayTime).setEase(LeanTweenType.easeOutQuad);
				// The delay is converted to frames: 0.3s at 60 fps gives about 18 frames,
				// truncated by the int cast.
				FrameScheduler.Instance().add((int)(delayTime/(1f/Application.targetFrameRate)), action);
			}
			else if(specialType != string.Empty)
			{
				LeanTween.move(m_piece,m_piece.transform.position,delayTime).setEase(LeanTweenType.easeOutQuad);
				FrameScheduler.Instance().add((int)(delayTime/(1f/Application.targetFrameRate)), action);
			}
			else
			{
				// Two 0.07s tweens, growing and then shrinking, match the 0.14s scheduled delay.
				if(specialCrush == "Striped")
				{
					LeanTween.scale(m_piece,new Vector3(1.5f,1.5f,1),0.07f).setEase(LeanTweenType.easeInQuad).setOnComplete(()=>{
						LeanTween.scale(m_piece,new Vector3(0.5f,0.5f,1),0.07f).setEase(LeanTweenType.easeOutQuad);
					});
					FrameScheduler.Instance().add((int)(0.14f/(1f/Application.targetFrameRate)), action);
				}
				else
				{
					LeanTween.scale(m_piece,new Vector3(0.5f,0.5f,1),delayTime).setEase(LeanTweenType.easeOutQuad);
					if(spriteRender != null)
					{
						// The end of the fade triggers the cleanup action.
						LeanTween.alpha(spriteRender.gameObject,0,delayTime).setEase(LeanTweenType.easeOutQuad).setOnComplete(action);
					}
					else
					{
						Debug.Log("sprite render is null:" + getGameObject().name);
						LeanTween.alpha(getGameObject(),0,delayTime).setEase(LeanTweenType.easeOutQuad).setOnComplete(action);
					}
				}
			}
			// specialType is read here before the delayed action clears it, so this choice between
			// effect and score matches the branch taken above.
			if(this.specialType != string.Empty)
			{
				EffectManager.playCreateSpecialEffect(Common.getPiecePosition(x,y));
				moveable = false;
			}
			else
			{
				addScore();
			}
		}
		// This runs even when the piece has no visual, for every name except "wrapped".
		if( name != "wrapped")
			GridManager.Instance().m_grids[x,y].onPieceCrush("middle");
	}

	public override void onLanded()
	{
		base.onLanded();
		
	}

	public override void onSpecialAffect(string eventName, string direction)
	{
		if (eventName == "Wrapped") {
			
			// direction is a comma-separated list; each listed neighbor's top piece is pushed
			// outward for 0.15s and then returned over 0.2s.
			string[] temp_directions = direction.Split (',');

			for(int i=0;i<temp_directions.Length;i++)
			{
				Point affect_pos =Common.getPosByDirection(x,y,temp_directions[i]);
				if (GridManager.Instance ().getLevelConfig ().isValid (affect_pos.x, affect_pos.y) && GridManager.Instance().m_grids[affect_pos.x,affect_pos.y].getHighestPiece() != null) {
					GameObject effect = GridManager.Instance().m_grids[affect_pos.x,affect_pos.y].getHighestPiece().getGameObject();
					if(effect != null)
						LeanTween.move(effect,Common.getShockedPositionByDirection(Common.getPiecePosition(affect_pos.x,affect_pos.y),temp_directions[i]),0.15f).setEase(LeanTweenType.easeOutQuad).setDelay(0.01f).setOnComplete(()=>{
						// This is checked again because the object may be destroyed before the
						// first tween finishes.
						if(effect != null)
							LeanTween.move(effect,Common.getPiecePosition(affect_pos.x,affect_pos.y),0.2f).setEase(LeanTweenType.easeOutSine);
					});
				}
			}
		}
	}

	public override void onStriped ()
	{
		if (this.name == "normal") {
			// Normal pieces hit by a striped piece suppress their own crush effect in onDisappear.
			this.noEffect = true;
		}
		base.onStriped ();
	}

	/// <summary>
	/// The visual is destroyed rather than returned to the pool, and it is rebuilt only if one
	/// exists.
	/// </summary>
	public virtual void refreshPiece()
	{
		if(m_piece != null)
		{
			GameObject.Destroy( m_piece);
			createPiece();
		}
	}
}

}
