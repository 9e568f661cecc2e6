/*
 * Holds the state shared by every board piece: grid coordinates, layer, hit points, drop motion
 * and cached Unity components. createPiece must run after m_piece is assigned, since it caches the
 * transform, animator and renderer and places the object. Events arrive as string arrays in
 * onEventHappen, which maps them to virtual handlers for subclasses to override; most default
 * handlers end in onCrush, which lowers hp and reports the piece at zero. Dropping runs each frame
 * through UpdatePosition, which moves toward a target, and CheckGridChanged, which detects arrival
 * and either lands the piece or speeds it up.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace ClientCore
{
	public class BasePiece
	{
		public BasePiece bottomPiece;

		public int crushScore = 0;
		public float delayCrushTime = 0;//方块爆炸的延迟
		public bool haveStream = false;

		public int hp;
		public int id = 0;
		public bool isCollectPiece = false;
		public bool isCrushing = false;

		public bool isMoving = false;

		protected bool _isDroping = false;

		public bool isHoldGrid = false;

		public bool isLandToCrush = false;

		public bool isObstacle = false;
		public string layer;

		public GameObject m_piece;
		private int m_type;
		public bool moveable = false;
		public string name;
		public bool needSecondEffect = false;
		public bool noEffect = false;
		public int obstacleScore = 0;
		public string pieceColor = null;
		public Vector3 shownPos;

		//目标指标的分数
		public int specialScore = 0;

		
		public Vector3 targetPosition;
		/// <summary>
		/// -999 means no disappear point; UpdatePosition and CheckGridChanged compare against this
		/// exact value.
		/// </summary>
		public float disappearPosX = -999;
		public float disappearPosY = -999;
		/// <summary>
		/// Drop type 1 starts at the configured drop time; any other type starts from zero and
		/// speeds up in CheckGridChanged.
		/// </summary>
		public float dropSpeed = (Constants.pieceDropType == 1) ? Constants.pieceDropTime : 0;
		public Vector2 dropDirection = Vector2.zero;

		public string specialCrush = string.Empty;
		public Grid dropFromGrid = null;

		public float targetPosX;
		public float targetPosY;
		public int x;
		public int y;

		#region Component Variable
		protected SpriteRenderer _spriteRender;
		protected Animator _animator;
		protected Transform _transform;
		#endregion

		public bool isDroping
		{
			get {	return _isDroping;	}
		}

		/// <summary>
		/// Call when begin droping
		/// </summary>
		public void StartDrop()
		{
			_isDroping = true;
		}

		/// <summary>
		/// Call when stop droping
		/// </summary>
		public void StopDrop()
		{
			_isDroping = false;
		}

		public bool landedChecking = false;

		public SpriteRenderer spriteRender{
			get {	return _spriteRender;	}
		}

		public Animator animator{
			get {	return _animator;	}
		}

		public Transform transform
		{
			get {	return _transform;	}
		}

		public virtual void createPiece ()
		{
			// m_piece must already be set; setPosition and refreshComponent below also read it.
			_transform = m_piece.transform;
			_animator = m_piece.GetComponentInChildren<Animator>(true);
			_spriteRender = m_piece.GetComponent<SpriteRenderer>();
			// Falls back to a child renderer when the root object has none.
			if(_spriteRender == null)
			{
				_spriteRender = m_piece.GetComponentInChildren<SpriteRenderer>();
			}
			setPosition (x, y);

			refreshComponent ();
		}





		public GameObject getGameObject ()
		{
			return m_piece;
		}

		public Grid getGrid ()
		{
			return GridManager.Instance ().m_grids [x, y];
		}

		public GridManager gridManager
		{
			get { return GridManager.instance;	}
		}

		public string GetName ()
		{
			return name;
		}

		protected int getType ()
		{
			return m_type;
		}

		public virtual void onBomb ()
		{
			onCrush ("Special");

		}

		public virtual void onColoring (string color)
		{

		}

		public virtual void onCrush (string origin)
		{
			// An unavailable flip door below blocks the crush entirely, so hp is left unchanged.
			if(GridManager.Instance().m_grids[x,y].underPiece != null && GridManager.Instance().m_grids[x,y].underPiece.name.Equals("flipdoor"))
			{
				var flipDoor = GridManager.Instance().m_grids[x,y].underPiece as FlipDoor;
				if(!flipDoor.avaliable)
				{
					return;
				}
			}
			hp--;
			// Only the exact step to zero reports the piece, so a piece crushed again at 0 goes to
			// -1 and is not reported twice.
			if(hp==0)
			{
				GridManager.Instance().targetManager.CrushPiece(this);
			}
			
		}

		public virtual void onEventHappen (params string[] param)
		{
			// The same gate as in onCrush, but here the under piece is matched by id instead of by
			// name.
			if(GridManager.Instance().m_grids[x,y].underPiece != null && GridManager.Instance().m_grids[x,y].underPiece.id == 331)
			{
				var flipDoor = GridManager.Instance().m_grids[x,y].underPiece as FlipDoor;
				if(!flipDoor.avaliable)
				{
					return;
				}
			}
			// param[0] is the event name. Coloring and the To events also read param[1]; for
			// example ToWrapped with param[1] "red" calls ToSpecial("red_wrapped").
			if (param.Length > 0) {
				string evt_name = param [0];
				int action = 0;
				Dictionary<string, int> dict = new Dictionary<string, int>(12){
					{"Coloring", 0},
					{"NormalAffect", 1},
					{"SpecialAffect", 2},
					{"Bomb",3},
					{"Wrapped", 4},
					{"Striped", 5},
					{"Xshape", 6},
					//特效到特效
					{"ToStripedV", 7},
					{"ToStripedH", 8},
					{"ToWrapped", 9},
					{"ToXshape", 10},
					{"ToFish", 11}
				};
				if (evt_name != null && dict.TryGetValue(evt_name, out action)) {
					switch (action) {
					case 0:
						onColoring (param [1]);
						break;
					case 1:
						onNormalAffect ();
						break;
					case 2:
						onSpecialAffect ();
						break;
					case 3:
						onBomb ();
						break;
					case 4:
						onWrapped ();
						// Wrapped with exactly three params also forwards the event name and
						// param[2] to the two-argument onSpecialAffect.
						if (param.Length == 3) {
							onSpecialAffect(param[0],param[2]);
						}
						break;
					case 5:
						onStriped ();
						break;
					case 6:
						onXshape ();
						break;
					case 7:
						ToSpecial (param [1] + "_striped_v");
						break;
					case 8:
						ToSpecial (param [1] + "_striped_h");
						break;
					case 9:
						ToSpecial (param [1] + "_wrapped");
						break;
					case 10:
						ToSpecial (param [1] + "_xshape");
						break;
					case 11:
						ToSpecial (param [1] + "_fish");
						break;
					}
				}
			}
		}

		public virtual void StartLanding(Vector3 pos)
		{
			if(_animator != null)
			{
				_animator.enabled = true;
				_animator.SetInteger("State",2);
			}
		}

		public virtual void onLanded ()
		{
			Debug.LogFormat("Exchange Landed:{0},{1}", x, y);
			if(getGameObject()!=null)
			{
				// Squashes to 1.1 by 0.9, then goes back to scale 1, each step taking 0.15
				// seconds.
				LeanTween.scale(getGameObject(),new Vector3(1.1f,0.9f,1),0.15f)
				.setEase(LeanTweenType.easeOutQuad)
				.setOnComplete(
					()=>{
						LeanTween.scale(getGameObject(),new Vector3(1,1,1),0.15f)
							.setEase(LeanTweenType.easeOutQuad);
					}
				);

				StopDrop();

				// Resets the speed for the next drop; type 2 also clears the disappear point.
				if (Constants.pieceDropType == 1) {
					dropSpeed = Constants.pieceDropTime;
				}
				if (Constants.pieceDropType == 2) {
					dropSpeed = 0;
					disappearPosX = -999;
				}

				if(this.isLandToCrush)
				{
					onCrush("Special");
					landedChecking = false;	
				}
				else
				{
					landedChecking = true;
					// The landing check is queued on FrameScheduler with a delay of 2, and
					// landedChecking stays true until it runs.
					FrameScheduler.Instance().add(2, ()=>{
						GridManager.Instance().pieceLandedCheck(this);
						landedChecking = false;
					});
				}

				SoundManager.instance.PlayAudio(12);
			}

		}

		public virtual void onNormalAffect ()
		{

		}

		public virtual void onSpecialAffect ()
		{

		}

		public virtual void onSpecialAffect(string eventName,string direction)
		{

		}

		public virtual void onStriped ()
		{
			specialCrush = "Striped";
			onCrush("Special");
		}

		public virtual void onWrapped ()
		{
			onCrush("Special");
		}

		public virtual void onXshape ()
		{
			onCrush("Special");
		}

		public virtual void refreshComponent ()
		{
			// Copies the grid coordinates onto the Piece component, if there is one, so it reports
			// the same cell.
			if(this.getGameObject ().GetComponent<Piece> () != null)
			{
				this.getGameObject ().GetComponent<Piece> ().x = x;
				this.getGameObject ().GetComponent<Piece> ().y = y;
			}


		}

		public virtual void setEffectActive (bool active)
		{
		}

		public void setPosition (int x, int y)
		{
			// Depth comes from the layer: under 1, bottom 0.5, jam 0.4, conveyor 0.3, top -0.5,
			// and 0 for middle or any other layer.
			float z = 0;
			if(layer == "bottom")
			{
			    z = 0.5f;
			}
			if(layer == "top")
			{
			    z = -0.5f;	
			}
			if(layer == "jam")
			{
				z = 0.4f;
			}
			if(layer == "conveyor")
			{
				z = 0.3f;
			}
			if(layer == "under")
			{
				z = 1f;
			}
			getGameObject ().transform.position = Common.getPiecePosition (x, y) + new Vector3 (0, 0, z);

			// Re-parents under board/pieces on every call and gives the whole hierarchy that
			// parent's Unity layer.
			getGameObject ().transform.SetParent (GameObject.Find ("board/pieces").transform);
			ToolsFunctions.SetLayer(m_piece, m_piece.transform.parent.gameObject.layer, true);
		}

		protected void setType (int val)
		{
			m_type = val;
		}

		public virtual void ToSpecial(string _name)
		{
			// Sends this view back to the pool and puts a new piece built from the config name
			// into the middle slot; this object is not used again.
			TSingleton<PrefabPoolManager>.Singleton.DespawnObject(m_piece,PREFAB_TYPE.PIECE);
			GridManager.Instance().m_grids[x,y].middlePiece = PieceCreater.createPieceByConfigName(_name,x,y);
		}

		public int Type ()
		{
			return m_type;
		}

		public void ShakeSlightly(ShakeInfo info)
		{
			_isShaking = true;
			// Moves by the offset and back once as a ping-pong, and isShaking stays true until the
			// tween completes.
			Vector3 target = getGameObject().transform.localPosition + info.offset;
			LeanTween.moveLocal(getGameObject(),target,info.time)
				.setEase(LeanTweenType.linear)
				.setLoopCount(2)
				.setLoopPingPong()
				.setOnComplete(() => {
					_isShaking = false;
				});
		}

		private bool _isShaking = false;
		public bool isShaking { get { return _isShaking; } }

		public void CheckGridChanged()
		{
			Vector3 pos = getGameObject().transform.position;
			bool landed = false;
			// Arrival needs no disappear point and an exact float match of the world position with
			// targetPosX and targetPosY.
			if(disappearPosX == -999 && pos.x == targetPosX && pos.y == targetPosY)
			{
				if (dropFromGrid != null) {
					dropFromGrid.isDroping = false;
				}
				setPosition(x,y);
				// The piece lands only when checkDrop returns false; otherwise it keeps
				// accelerating below.
				landed = !getGrid().checkDrop();
				if (landed)
				{
					onLanded();	
				}
			}

			if(disappearPosX != -999 && pos.y <= disappearPosY)
			{
				// Passing 0.2 below the disappear height gives deltaY -0.2, so the piece reappears
				// 0.2 below shownPos.
				float deltaY = pos.y - disappearPosY;
				getGameObject().transform.position = shownPos + new Vector3(0,deltaY,0);
				disappearPosX = -999;
				disappearPosY = -999;
			}

			if (!landed)
			{
				// Speeds up on every call that does not land, capped at pieceDropSpeedMax.
				dropSpeed += Constants.pieceDropAccelerate;
				dropSpeed = Mathf.Min(dropSpeed, Constants.pieceDropSpeedMax);
			}
		}


		/// <summary>
		/// 遍历对象从开始位置向(toX,toY)方向移动
		/// </summary>
		public void UpdatePosition(float deltaTime)
		{
			if (getGameObject()!=null)
			{
				var preLocalPosition =getGameObject().transform.localPosition;

				// Step is speed × direction × deltaTime × DROP_SPEED_MODIFIER; these locals shadow
				// the x and y grid fields.
				float x = preLocalPosition.x+dropSpeed * dropDirection.x *deltaTime * Constants.DROP_SPEED_MODIFIER;
				float y = preLocalPosition.y+dropSpeed * dropDirection.y *deltaTime * Constants.DROP_SPEED_MODIFIER;
				float targetX = 0;
				float targetY = 0;

				if(disappearPosX != -999 || disappearPosY != -999)
				{
					targetX = disappearPosX;
					targetY = disappearPosY;
				}else
				{
					targetX = this.targetPosX;
					targetY = this.targetPosY;
				}

				// Clamps so the piece never passes the target in its direction of travel; a zero
				// direction component snaps straight to the target on that axis.
				if (dropDirection.x > 0)
				{
					if (x >= targetX)
					{
						x = targetX;
					}
				} else if (dropDirection.x < 0)
				{
					if (x <= targetX)
					{
						x = targetX;
					}	
				}else{
					x = targetX;
				}
				if (dropDirection.y < 0)
				{
					if (y <= targetY)
					{
						y = targetY;
					}
				} else if (dropDirection.y > 0)
				{
					// An upward direction logs an error and leaves y unclamped.
					Debug.LogError("Exception!");
				}else{
					y = targetY;
				}
				getGameObject().transform.localPosition = new Vector3(x ,y,preLocalPosition.z);
			}
		}

		public System.Action onFinishSwapAnimation;
		/// <summary>
		/// Runs the subclass hook first, then the optional swap callback.
		/// </summary>
		public void ExitAnimationState(AnimatorStateInfo stateInfo)
		{
			OnAnimationStateExit(stateInfo);
			if (onFinishSwapAnimation != null) {
				onFinishSwapAnimation ();
			}
		}
		protected virtual void OnAnimationStateExit(AnimatorStateInfo stateInfo)
		{
		}

		/// <summary>
		/// Change the display Order 
		/// </summary>
		public void ChangeRenderOrder(PieceRenderOrder renderOrder)
		{
			// The enum value is used directly as the sorting order.
			spriteRender.sortingOrder = (int)renderOrder;
		}
	}
}
