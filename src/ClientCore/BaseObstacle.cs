/*
 * Base for pieces that block cells and have hit points. The constructor sets position and hp,
 * builds the view, and takes a score from a table indexed by hp. Crushing adds a per-hp score to
 * the targets. Removal shrinks the view and clears the grid slot for its layer.
 */
using UnityEngine;

namespace ClientCore
{
	public class BaseObstacle : BasePiece
	{
	    protected SpriteList spriteList;
		protected float disappearTime = Constants.pieceDisappearTime;

		public BaseObstacle(int _x,int _y,int _hp)
		{
			x = _x;
			y = _y;
			hp = _hp;
			isObstacle = true;
			setType(100);
			createPiece();
			initObstacleScore();
		}

		public override void createPiece ()
		{

			base.createPiece ();

			spriteList = m_piece.GetComponent<SpriteList>();


		}

		private  void initObstacleScore()
		{
			// hp must be between 1 and the table length; hp 1 reads index 0.
			obstacleScore = Constants.score_obstacle[hp-1];
		}
		public override void onCrush(string origin)
		{
			base.onCrush(origin);
			var info = new string[]{name,"1",x.ToString(),y.ToString()};
			GridManager.Instance ().targetManager.addScore (Constants.score_obstacle_per_hp, info);

		}


		protected void onDisappear()
		{
			if(LeanTween.isTweening(m_piece))
			{
				LeanTween.cancel(m_piece);
			}
			// Middle-layer slots are cleared only when the shrink completes, while top and bottom
			// slots are cleared at once below.
			LeanTween.scale(m_piece, new Vector3(0,0,1), disappearTime)
				.setEase(LeanTweenType.easeOutQuad)
				.setOnComplete(()=>{
					GameObject.Destroy(m_piece);	
					if(layer == "middle")
					{
						GridManager.Instance().m_grids[x,y].middlePiece = null;	
					}
			});
			if(layer == "top")
			{
				GridManager.Instance().m_grids[x,y].topPiece = null;
				GridManager.Instance().m_grids[x,y].onPieceCrush(layer);
			}

			if(layer == "bottom")
			{
				GridManager.Instance().m_grids[x,y].bottomPiece = null;	
			}
			playDisappearEffect();

		}
		public virtual void playDisappearEffect()
		{

		}


		public virtual void refreshPiece()
		{
			
			if(spriteList != null)
		    {
			 	if(hp>0)
				{
				    pieceColor = name + "_" + hp;
					// The sprite follows hp: hp 2 shows sprites[1] and sets pieceColor to name_2.
					spriteRender.sprite = spriteList.sprites[hp-1];
				}
			}else
			{
				if(m_piece != null)
				{
					GameObject.Destroy(m_piece);
				}
			}
		}
	}
}
