/*
 * Static helpers for the end-of-level bonus phase. crushPiece and crushPieceInList crush specials
 * after frame delays on FrameScheduler. goBoom staggers crushes of bomb, coloring and striped
 * pieces and switches to the bonus state. guoguanAnimation shows shengliImage in two timed steps,
 * and makePieceSpecial swaps a cell's top piece for a random special taken from Constants.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ClientCore;
using ClientCore.MatchGame.Piece;
namespace ClientCore
{
	public class Bonus
	{
		private static Vector3 boardPos;
		public static bool needPreBoom;

		public static void crushPiece(int index, int delay)
		{
			System.Action action = () =>
			{
				// crushList is indexed when the action fires, not when it is scheduled; missing or
				// already-crushing pieces are skipped.
				var piece = MainState_Bonus.Instance().crushList[index];
				if (piece != null && !piece.isCrushing)
				{
					piece.moveable = true;
					piece.onCrush("Special");
				}
			};
			FrameScheduler.Instance().add(delay, action);
		}

		public static void crushPieceInList()
		{
			var gridManager = GridManager.Instance();
			bool hasCrush = false;
			for (int i = 0; i < Global.GRID_WIDTH; i++)
			{
				for (int j = 0; j < Global.GRID_HEIGHT; j++)
				{
					if(gridManager.getLevelConfig().isValid(i,j) && gridManager.m_grids[i, j].getHighestPiece() != null)
					{
						// Non-wrapped pieces qualify when they are not already crushing; wrapped
						// pieces qualify when anti_crush_lock is off, whatever isCrushing says.
						if ((!gridManager.m_grids[i,j].getHighestPiece().isCrushing && gridManager.m_grids[i, j].getHighestPiece().name != "wrapped") || (gridManager.m_grids[i, j].getHighestPiece().name == "wrapped" && !((Wrapped)gridManager.m_grids[i, j].getHighestPiece()).anti_crush_lock))
	                    {
	                        if (Common.isStringASpecial(gridManager.m_grids[i,j].getHighestPiece().name))
	                        {
	                            gridManager.m_grids[i, j].getHighestPiece().moveable = true;
	                            gridManager.m_grids[i, j].getHighestPiece().onCrush("Special");
	                            hasCrush = true;
	                            // Only the first qualifying special is crushed per call; this
	                            // break and the one below leave both loops.
	                            break;
	                        }
	                    }
					}

				}
				if (hasCrush)
				{
					break;
				}
			}
			// Reschedules itself with a delay of 6 until the FSM is in MainState_Idle, so specials
			// go off one per pass.
			if (!(gridManager.main.GetFSM().CurrentState() is MainState_Idle))
			{
				System.Action action = () =>
				{
					
					crushPieceInList();
				};
				FrameScheduler.Instance().add(6, action);
			}
		}


		public static void init()
		{
			needPreBoom = false;
		}
			

		private static Vector3 getBoardPos()
		{
			return Vector3.zero;
		}

		private static List<Point> getRandomPieceList()
		{
			List<Point> normalList = new List<Point>();
			for (int i = 0; i < GridManager.Instance().getLevelConfig().getColumn(); i++)
			{
				for (int j = 0; j < GridManager.Instance().getLevelConfig().getRow(); j++)
				{
					if (GridManager.Instance().getLevelConfig().isValid(i,j) && GridManager.Instance().m_grids[i, j].getHighestPiece() != null && !GridManager.Instance().m_grids[i, j].isObstacle())
					{
						if (GridManager.Instance().m_grids[i, j].getHighestPiece().name == "normal")
						{
							normalList.Add(new Point(i, j));
						}
					}
				}
			}
			return normalList;
		}

		private static void goBoom(List<BasePiece> pieces)
		{
			List<BasePiece> remained = new List<BasePiece>();
			for (int i = 0; i < pieces.Count; i++)
			{
				// Piece i fires after i*12, so three pieces trigger at 0, 12 and 24; intVal
				// carries i so each trigger reads its own entry.
				FrameSchedulerEx.Instance().Add(i * 12, new FrameTrigger()
				{
					intVal = i,
					onTriggerInt = delegate(int index)
					{
						var piece = pieces[index];
						if (piece.name == "bomb" || piece.name == "coloring" || piece.name == "striped")
						{
							piece.moveable = true;
							piece.onCrush("Special");
						}
						else
						{
							remained.Add(piece);
						}
					}
				});
			}
			// Switches state right away, without waiting for the scheduled triggers.
			GridManager.Instance().getMain().GetFSM().ChangeState(MainState_Bonus.Instance());
		}

		public static void guoguanAnimation()
		{
			TSingleton<AudioMain>.Singleton.eventInit(180);
			TSingleton<AudioMain>.Singleton.eventInit(110);
			GamePanelControl.instance.shengliImage.gameObject.SetActive(true);
			// Each moveZ to z 0 lasts 1 second and gates the next step: first the animator state
			// is set to 1, and after the second the image is hidden.
			LeanTween.moveZ(GamePanelControl.instance.shengliImage.gameObject, 0f, 1f)
				.setOnComplete(() =>
				{
                    
                    GamePanelControl.instance.shengliImage.GetComponent<Animator>().SetInteger("state", 1);
					LeanTween.moveZ(GamePanelControl.instance.shengliImage.gameObject, 0f, 1f)
						.setOnComplete(() =>
							{
								GamePanelControl.instance.shengliImage.gameObject.SetActive(false);
							});
				});
		}

		private static BasePiece makePieceSpecial(int x, int y)
		{
			// One special name is drawn per call from bonus_special_pieces.
			string specialPiece = Constants.bonus_special_pieces[ToolsFunctions.GetRandom(0, Constants.bonus_special_pieces.Length)];
			Grid grid = GridManager.Instance().m_grids[x, y];
			BasePiece piece = null;
			if (grid.getHighestPiece() != null)
			{
				piece = grid.getHighestPiece();
				// The old view is despawned before the special is created at the same cell, and
				// the piece is then re-read from the grid; a cell with no piece returns null.
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject(piece.m_piece, PREFAB_TYPE.PIECE);
				SpecialPiece.createSpecialPiece(new Vector2(x, y), null, specialPiece);
				piece = grid.getHighestPiece();
			}
			return piece;
		}



		public static void playStreamCollect()
		{

		}
	}
}
