/*
 * Moves pieces one step along each closed conveyor path from the level config and builds the
 * conveyor tiles for those paths. initConveyors creates one tile per path point, taking its angle,
 * straight or corner shape and flip from the neighbouring points through isSmaller, getRotation,
 * isStraight and isNeedFlip. moveConveyor shifts the pieces on each point to the next point,
 * wrapping the last point to the first. moveGrid puts each piece in its new grid slot and either
 * tweens it to an adjacent cell or runs piecePortalAnimation for a jump. One shift is allowed per
 * unlockConveyor call, tracked by haveMovedThisTurn.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientCore.MatchGame.Piece;

namespace ClientCore {
	public class ConveyorManager {
		/// <summary>
		/// Starts true, so moveConveyor does nothing until unlockConveyor clears it; moveConveyor
		/// sets it back on its first pass.
		/// </summary>
		public bool haveMovedThisTurn =true;
		/// <summary>
		/// Set by initConveyors to whether the level has no conveyor paths at all.
		/// </summary>
		public bool noConveyor = true;
		public ConveyorManager () {
		}

		/// <summary>
		/// Returns a half-gap offset along the axis shared by the piece and its destination,
		/// pointing from the destination back toward the piece's side; the vector stays zero when
		/// they share neither a row nor a column. Example: piece (2,1) and destination (2,4) give y
		/// = -gap/2.
		/// </summary>
		public Vector3 getPortalOffset(BasePiece piece, Grid destination) {
			Vector3 offset = new Vector3();
			if(piece.x == destination.x && piece.y < destination.y) //player in up
			{
				offset.y = -(Constants.gap)/2f;
			}
			if(piece.x == destination.x && piece.y > destination.y) //player in down
			{
				offset.y = (Constants.gap)/2f;
			}
			if(piece.y == destination.y && piece.x > destination.x) //player in left
			{
				offset.x = (Constants.gap)/2f;
			}
			if(piece.y == destination.y && piece.x < destination.x) //player in right
			{
				offset.x = -(Constants.gap)/2f;
			}
			
			return offset;
		}

		/// <summary>
		/// Maps a step between two points to an angle: 0 for a y increase, 270 for an x increase,
		/// 180 for a y decrease, 90 for an x decrease. isSmaller makes a wrap of more than one cell
		/// count as the reverse direction. A diagonal step falls through to 0.
		/// </summary>
		private float getRotation(Point from, Point to){
			if(from.x == to.x && this.isSmaller(from.y,to.y)){
				return 0;
			}
			if(this.isSmaller(from.x,to.x) && from.y == to.y){
				return 270;
			}
			if(from.x == to.x && !this.isSmaller(from.y,to.y)){
				return 180;
			}
			if(!this.isSmaller(from.x,to.x) && from.y == to.y){
				return 90;
			}
			return 0;
		}
		/// <summary>
		/// The outer loop runs once per path and the inner loop once per point. Each pass builds
		/// the tile for the next point, not the current one, so point 0 is built on the last pass,
		/// when nextIndex wraps.
		/// </summary>
		public void initConveyors(){
            List<List<Point>> conveyor = GridManager.Instance().getLevelConfig().getConveyor();
            for (int i = 0; i < conveyor.Count; i++)
            {
                for (int j = 0; j < conveyor[i].Count; j++)
                {
                    // Wraps to 0 after the last point, treating each path as a closed loop.
                    int nextIndex = j+1 != conveyor[i].Count ? j+1:0;
                    Point p = conveyor[i][j];
                    Point np = conveyor[i][nextIndex];
                    // The shape is judged at the point being built, from its own two neighbours.
                    bool isStraightFlag = this.isStraight(conveyor[i],nextIndex);
                    // When the next point is not adjacent (a jump across the board), the angle is
                    // taken from the step after it, which wraps to 0 past the final index.
                    float nextRotation = this.isGridNear(GridManager.Instance().m_grids[p.x,p.y],GridManager.Instance().m_grids[np.x,np.y]) ? this.getRotation(p,np): this.getRotation(np,conveyor[i][(nextIndex+1) % conveyor[i].Count]);
                

                    // A flip is only requested for corner tiles; straight tiles always pass false.
                    GridManager.Instance().m_grids[np.x,np.y].createConveyor(nextRotation,isStraightFlag,(!isStraightFlag && this.isNeedFlip(conveyor[i],nextIndex)));
                
                }
            }
			this.noConveyor = (conveyor.Count == 0);
		}
		/// <summary>
		/// Grids are adjacent only at a Manhattan distance of exactly 1, so diagonal neighbours do
		/// not count.
		/// </summary>
		public bool isGridNear(Grid grid1,Grid grid2){
			return (Mathf.Abs(grid1.x - grid2.x) + Mathf.Abs(grid1.y - grid2.y)) == 1;
		}
		/// <summary>
		/// Returns true as soon as one of four turn patterns holds, each a strict change on one
		/// axis before the point and on the other axis after it. Example: prev (2,5), this (1,5),
		/// next (1,4) has prev.x &gt; this.x and this.y &gt; next.y, so the result is true. Indices
		/// wrap at both ends of the list.
		/// </summary>
		private bool isNeedFlip(List<Point> list,int index){
			int prevIndex = (index - 1);
			int thisIndex = index;
			int nextIndex = (index + 1);
			if(index == 0){
				prevIndex = (list.Count - 1);
			}
			if(index == list.Count - 1)
			{
				nextIndex = 0;
			}
			if(list[prevIndex].x <= list[thisIndex].x || list[thisIndex].y <= list[nextIndex].y)
			{
				if(list[prevIndex].y <= list[thisIndex].y || list[thisIndex].x >= list[nextIndex].x)
				{
					if(list[prevIndex].x >= list[thisIndex].x || list[thisIndex].y >= list[nextIndex].y)
					{
						if(list[prevIndex].y >= list[thisIndex].y || list[thisIndex].x <= list[nextIndex].x)
						{
							return false;
						}
					}
				}
			}
			return true;
		}
		/// <summary>
		/// Compares as usual for neighbouring values but inverts the result when they differ by
		/// more than 1. Example: isSmaller(2,3) is true, while isSmaller(0,5) is false because 0
		/// &gt; 5 is false.
		/// </summary>
		private bool isSmaller(int a,int b){
			if(Mathf.Abs(a - b) > 1)
			{
				return a > b;
			}
			return a < b;
		}
		/// <summary>
		/// A point is a corner only when its two neighbours differ by exactly 1 in both x and y.
		/// Example: prev (0,0) and next (1,1) give false, while prev (0,0) and next (2,0) stay
		/// straight.
		/// </summary>
		private bool isStraight(List<Point> list,int index){
			bool straight = true;
			int prevIndex = (index - 1);
			int nextIndex = (index + 1);
			if(index == 0)
			{
				prevIndex = (list.Count - 1);
			}
			if(index == list.Count - 1)
			{
				nextIndex =  0;
			}
			if(list[prevIndex].x != list[nextIndex].x && Mathf.Abs(list[prevIndex].x - list[nextIndex].x) == 1 && list[prevIndex].y != list[nextIndex].y && Mathf.Abs(list[prevIndex].y - list[nextIndex].y) == 1)
			{
				straight = false;
			}
			return straight;
		}
		/// <summary>
		/// Each path shifts forward by one point. Example for path [A,B,C]: C's pieces are saved
		/// and C is cleared, B moves to C, A moves to B, and the saved pieces move to A.
		/// </summary>
		public void moveConveyor(){
			if(!this.haveMovedThisTurn)
			{
				this.haveMovedThisTurn = true;
				List<List<Point>> conveyors = GridManager.Instance().getLevelConfig().getConveyor();
				for (int i = 0; i < conveyors.Count; i++)
				{
					// The last point's pieces are taken out first, because the backward loop
					// overwrites that point before it reaches j = 0.
					Point p = conveyors[i][((conveyors[i]).Count - 1)];
					BasePiece prevMiddlePiece = GridManager.Instance().m_grids[p.x,p.y].middlePiece;
					BasePiece prevTopPiece = GridManager.Instance().m_grids[p.x,p.y].topPiece;
					BasePiece prevBottomPiece = GridManager.Instance().m_grids[p.x,p.y].bottomPiece;
					GridManager.Instance().m_grids[p.x,p.y].middlePiece = null;
					GridManager.Instance().m_grids[p.x,p.y].topPiece = null;
					GridManager.Instance().m_grids[p.x,p.y].bottomPiece = null;

					// Walking from the end backward reads each source point before anything moves
					// into it.
					for (int j = (conveyors[i].Count -1); j >= 0; j--)
					{
						int prevIndex = j != 0 ? j-1 : (conveyors[i].Count - 1);
						Point prevPoint = conveyors[i][prevIndex];
						Point nextPoint = conveyors[i][j];
						
						BasePiece middlePiece = GridManager.Instance().m_grids[prevPoint.x,prevPoint.y].middlePiece;
						BasePiece topPiece = GridManager.Instance().m_grids[prevPoint.x,prevPoint.y].topPiece;
						BasePiece bottomPiece = GridManager.Instance().m_grids[prevPoint.x,prevPoint.y].bottomPiece;
						// At j = 0 the source is the last point, which already holds pieces moved
						// in this pass, so the saved pieces are used.
						if(j == 0)
						{
							middlePiece = prevMiddlePiece;
							topPiece = prevTopPiece;
							bottomPiece = prevBottomPiece;
						}
						// Top and bottom pieces that are crushing are not moved; moveGrid ignores
						// a null middle piece.
						if(topPiece != null && !topPiece.isCrushing)
						{
							this.moveGrid(topPiece, GridManager.Instance().m_grids[nextPoint.x,nextPoint.y]);
						}
						if(bottomPiece != null && !bottomPiece.isCrushing)
						{
							this.moveGrid(bottomPiece, GridManager.Instance().m_grids[nextPoint.x,nextPoint.y]);
						}
						this.moveGrid(middlePiece, GridManager.Instance().m_grids[nextPoint.x,nextPoint.y]);

						// Skipped at j = 0 so that the pieces just moved into the last point are
						// not wiped.
						if(j != 0)
						{
							GridManager.Instance().m_grids[prevPoint.x,prevPoint.y].middlePiece = null;
							GridManager.Instance().m_grids[prevPoint.x,prevPoint.y].topPiece = null;
							GridManager.Instance().m_grids[prevPoint.x,prevPoint.y].bottomPiece = null;
						}
						// Lets each path grid update its own conveyor state after its pieces have
						// changed.
						GridManager.Instance().m_grids[conveyors[i][j].x,conveyors[i][j].y].moveConveyor();
					}
				}
			}
		}

		/// <summary>
		/// Writes the piece into the target's slot for its layer string, animates it, and only then
		/// updates its x and y. A layer other than "middle", "top" or "bottom" fills no slot.
		/// </summary>
		public void moveGrid(BasePiece from, Grid to){
			if(from != null)
			{
				// Adjacency is tested against the old coordinates, which still hold here.
				bool isGridNear = this.isGridNear(GridManager.Instance().m_grids[from.x,from.y], to);
				if(from.layer == "middle")
				{
					to.middlePiece = from;
				}
				if(from.layer == "top")
				{
					to.topPiece = from;
				}
				if(from.layer == "bottom")
				{
					to.bottomPiece = from;
				}
				if(isGridNear)
				{
					from.isMoving = true;
					// The z of the current transform is kept so that the layer order does not
					// change during the tween.
					LeanTween.move(from.getGameObject(), Common.getPiecePosition(to.x, to.y) + (new Vector3(0,0,from.getGameObject().transform.position.z)),Constants.conveyorMoveTime).setOnComplete(()=>{
						from.isMoving = false;
						to.isDroping = false;
					});
				}
				else
				{
					this.piecePortalAnimation(from, to);
				}
				// Set after the animation call, because piecePortalAnimation reads the old
				// position from piece.x and piece.y.
				from.x = to.x;
				from.y = to.y;
				from.refreshComponent();
                if(from.name == "collect")
                {
                    ((Collect)from).dropOut();
                }
			}
        }
		/// <summary>
		/// Plays a jump animation: a zero-length move, then the piece is scaled to zero, placed two
		/// offsets back from the destination, scaled to full size and tweened into the destination
		/// over conveyorMoveTime. The destination's isDroping is cleared only when that last tween
		/// completes.
		/// </summary>
		public void piecePortalAnimation(BasePiece piece, Grid destination){
			Vector3 piecePosition = Common.getPiecePosition(piece.x, piece.y) + (new Vector3(0,0,piece.getGameObject().transform.position.z));
			Vector3 destinationPosition = Common.getPiecePosition(destination.x, destination.y)+ (new Vector3(0,0,piece.getGameObject().transform.position.z));
			Vector3 offsetPos = this.getPortalOffset(piece, destination);
			Vector3 firstPosition = piecePosition + (offsetPos*0);
			// Subtracting twice the getPortalOffset vector places the start point outside the
			// destination cell, on the side the piece comes from.
			Vector3 secondPosition = destinationPosition - (offsetPos*2);
			LeanTween.move(piece.getGameObject(),firstPosition ,Constants.conveyorMoveTime*0).setOnComplete(()=>{
				LeanTween.scale(piece.getGameObject(),new Vector3(0,0,1),0);
				LeanTween.move(piece.getGameObject(),secondPosition ,0);
				LeanTween.scale(piece.getGameObject(),new Vector3(1,1,1),0);
				LeanTween.move(piece.getGameObject(),destinationPosition ,Constants.conveyorMoveTime).setOnComplete(()=>{
					destination.isDroping = false;
				});
			});
		}
		/// <summary>
		/// Allows exactly one more moveConveyor shift.
		/// </summary>
		public void unlockConveyor(){
			this.haveMovedThisTurn = false;
		}
	}
}
