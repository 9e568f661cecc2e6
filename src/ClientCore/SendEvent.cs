/*
 * Spreads gameplay events from a source cell to sets of board cells and plays the matching
 * effects. The sets are a column, a row, the diagonals, the neighbours, a square, a diamond, or
 * every piece of a colour. Positions are Vector2 whose x is the column and whose y is the row, and
 * they are resolved through getGrid, which drops off-board cells. Line effects go through
 * sendEventToGridByFrame, which staggers delivery on FrameScheduler and passes the stream flag
 * along a line. Area effects deliver at once and return the cells they hit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
	public class SendEvent
	{
		public static string composeEventName(string eventName)
		{
			switch (eventName)
			{
				case "ToStriped":
					// Only "ToStriped" is changed. A non-zero random result gives the "H" suffix,
					// zero gives "V", and every other name is returned as given.
					return eventName
					       + (ToolsFunctions.GetRandom(0, 2) != 0 ? "H" : "V");
				default:
					return eventName;
			}
		}

		public static Grid getGrid(Vector2 position)
		{
			// Coordinates are cast to int, so fractions are truncated. Cells the level config
			// rejects come back as null, which lets callers pass positions beyond the edge.
			return GridManager.Instance().getLevelConfig().isValid((int) position.x, (int) position.y)
				? GridManager.Instance().m_grids[(int) position.x, (int) position.y]
				: null;
		}

		public static void sendEventToColumn(int column, int row, string eventName)
		{
			var list = new List<Vector2>();
			// The first pass walks from the source row down to row 0. The second walks from the
			// source row up to the last row, so the source cell is in both passes.
			for (var i = row; i >= 0; --i)
			{
				list.Add(new Vector2(column, i));
			}
			sendEventToGridByFrame(list, eventName, "down", string.Empty);

			list.Clear();
			for (var i = row; i < GridManager.Instance().getLevelConfig().getRow(); ++i)
			{
				list.Add(new Vector2(column, i));
			}
			sendEventToGridByFrame(list, eventName, "up", string.Empty);
		}

		public static void sendEventToGrid(Grid grid,
		                                   string eventName,
		                                   string direction,
		                                   string color,
		                                   bool haveStream,
		                                   int frame)
		{
			// Cells whose top piece is null are skipped entirely, including the stream and the
			// isDroping reset.
			if (grid.getHighestPiece() != null)
			{
				string[] param = { eventName, color };
				grid.getHighestPiece().onEventHappen(param);

				// Each scheduled frame pushes the piece further along z. Frame 6 adds 0.06.
				grid.getHighestPiece().m_piece.transform.position += new Vector3(0, 0, frame * 0.01f);

				grid.isDroping = false;

				if (haveStream)
				{
					grid.createStream();
				}
			}
		}

		public static void sendEventToGridByFrame(List<Vector2> list,
		                                          string eventName,
		                                          string direction,
		                                          string color)
		{
			// frame grows by 3 for every list entry, including off-board ones, so delivery follows
			// list order at frames 0, 3, 6 and so on.
			var frame = 0;
			var shouldNext = false;
			for (var i = 0; i < list.Count; i++)
			{
				var grid = getGrid(list[i]);
				if (grid != null)
				{
					// Once a cell with a stream is met, every later cell also gets a stream until
					// an obstacle resets the flag. With cells A (stream), B, obstacle C and D,
					// cells A and B get a stream and C and D do not.
					if (grid.isObstacle())
					{
						shouldNext = false;
					}
					else if (!shouldNext)
					{
						if (grid.haveStream())
						{
							shouldNext = true;
						}
					}

					// The frame is copied into a per-iteration local, so each delegate keeps its
					// own value rather than the final loop value.
					var gridFrame = frame;
					if (shouldNext)
					{
						FrameScheduler.Instance().add(frame, delegate
						                                   {
							                                   sendEventToGrid(grid, eventName, direction, color,
							                                                   true, gridFrame);
						                                   });
					}
					else
					{
						FrameScheduler.Instance().add(frame, delegate
						                                   {
							                                   sendEventToGrid(grid, eventName, direction, color,
							                                                   false, gridFrame);
						                                   });
					}

					// A shield stops the line after its own event has been scheduled, so no cell
					// beyond it is reached.
					if (grid.getHighestPiece() != null && grid.getHighestPiece().name == "shield")
						break;
				}
				frame += 3;
			}
		}

		public static void sendEventToGridList(List<Vector2> list,
		                                       string eventName,
		                                       string color,
		                                       bool haveStream)
		{
			var i = 0;
			while (i < list.Count)
			{
				var grid = getGrid(list[i]);
				if (grid != null && grid.getHighestPiece() != null)
				{
					// Pieces whose colour Common.isStringASpecial accepts are left out of
					// neighbour events.
					if (!Common.isStringASpecial(grid.getHighestPiece().pieceColor))
					{
						string[] param = { eventName, color };
						grid.getHighestPiece().onEventHappen(param);

						if (haveStream)
						{
							grid.createStream();
						}
					}
				}
				++i;
			}
		}

		public static void sendEventToZD(List<Vector2> list,
		                                 string eventName,
		                                 string color,
		                                 bool haveStream)
		{
			for (var i = 0; i < list.Count; i++)
			{
				var grid = getGrid(list[i]);
				if (grid != null && grid.getHighestPiece() != null)
				{
					// This overload plays only the effect and creates the stream. No event goes to
					// the piece.
					EffectManager.playNormalBaoZhaEffect(grid.getHighestPiece().Type(), Common.getPiecePosition(grid.getHighestPiece().x, grid.getHighestPiece().y));
					
					if (haveStream)
						grid.createStream();
				}
			}
		}

		public static void sendEventToNeighbors(int column, int row, string eventName)
		{
			// These are the four orthogonal neighbours. Cells off the board are dropped by
			// getGrid.
			var list = new List<Vector2>
			           {
					           new Vector2(column, row - 1),
					           new Vector2(column, row + 1),
					           new Vector2(column - 1, row),
					           new Vector2(column + 1, row)
			           };
			sendEventToGridList(list, eventName, string.Empty, false);
		}

		public static void sendEventToNeighborsZD(int column, int row, string eventName)
		{
			var list = new List<Vector2>
			           {
					           new Vector2(column, row - 1),
					           new Vector2(column, row + 1),
					           new Vector2(column - 1, row),
					           new Vector2(column + 1, row)
			           };
			// The stream flag comes from the centre cell, which is indexed directly, so column and
			// row must be on the board.
			sendEventToZD(list, eventName, string.Empty,
			              GridManager.Instance().m_grids[column, row].haveStream());
		}

		public static List<Vector2> sendEventToRound(int column, int row, int num, string eventName, string color,
		                                             bool haveStream)
		{
			var ret = new List<Vector2>();
			// This covers a square of side 2*num+1 around the source, source included. With num 1
			// that is 9 cells.
			for (var i = column - num; i <= column + num; i++)
			{
				for (var j = row - num; j <= row + num; j++)
				{
					var grid = getGrid(new Vector2(i, j));
					if (grid != null && grid.getHighestPiece() != null)
					{
						ret.Add(new Vector2(i, j));
						// The third parameter gives each piece its direction from the source cell.
						string[] param = { eventName, color, Common.getEventDirection(new Vector2(column, row), new Vector2(i, j)) };
						grid.getHighestPiece().onEventHappen(param);

						grid.isDroping = false;

						if (haveStream)
						{
							grid.createStream();
						}
					}
				}
			}

			return ret;
		}

		public static List<Vector2> sendEventToRoundEx(int column, int row, int num, string eventName, string color,
		                                               bool haveStream)
		{
			var ret = new List<Vector2>();
			for (var i = column - num; i <= column + num; i++)
			{
				for (var j = row - num; j <= row + num; j++)
				{
					// The Manhattan-distance test keeps a diamond. num 1 keeps 5 cells and num 2
					// keeps 13.
					if (Mathf.Abs(i - column) + Mathf.Abs(j - row) > num)
						continue;

					var grid = getGrid(new Vector2(i, j));
					// Pieces named "bomb" are not hit by this spread.
					if (grid != null && grid.getHighestPiece() != null && grid.getHighestPiece().name != "bomb")
					{
						ret.Add(new Vector2(i, j));
						string[] param = { eventName, color, Common.getEventDirection(new Vector2(column, row), new Vector2(i, j)) };
						grid.getHighestPiece().onEventHappen(param);

						grid.isDroping = false;

						if (haveStream)
						{
							grid.createStream();
						}
					}
				}
			}

			return ret;
		}

		/// <summary>
		/// This overload takes the same diamond as sendEventToRoundEx but only plays effects. It
		/// returns every cell that has a piece.
		/// </summary>
		public static List<Vector2> sendEventToZD(int column, int row, int num, string eventName, string color,
		                                          bool haveStream)
		{
			var ret = new List<Vector2>();
			for (var i = column - num; i <= column + num; i++)
			{
				for (var j = row - num; j <= row + num; j++)
				{
					if (Mathf.Abs(i - column) + Mathf.Abs(j - row) > num)
						continue;

					var grid = getGrid(new Vector2(i, j));
					if (grid != null && grid.getHighestPiece() != null)
					{
						ret.Add(new Vector2(i, j));
						EffectManager.playNormalBaoZhaEffect(grid.getHighestPiece().Type(), Common.getPiecePosition(grid.getHighestPiece().x, grid.getHighestPiece().y));
					}
				}
			}

			return ret;
		}

		public static void sendEventToRow(int column, int row, string eventName)
		{
			var list = new List<Vector2>();
			// The first pass runs leftward to column 0 and the second rightward to the last
			// column. The source cell is in both passes.
			for (var i = column; i >= 0; --i)
			{
				list.Add(new Vector2(i, row));
			}
			sendEventToGridByFrame(list, eventName, "left", string.Empty);

			list.Clear();
			for (var i = column; i < GridManager.Instance().getLevelConfig().getColumn(); ++i)
			{
				list.Add(new Vector2(i, row));
			}
			sendEventToGridByFrame(list, eventName, "right", string.Empty);
		}

		public static List<Vector2> sendEventToSameColor(int column, int row, string eventName, bool haveStream,
		                                                 float time, params string[] param)
		{
			var ret = new List<Vector2>();
			var delayFrames = 0;
			// Names containing "To" limit targets to digitalBomb, normal and lock pieces. Other
			// names accept any piece that passes the obstacle check.
			var streamNoChange = !eventName.Contains("To");
			// The GoodsManager lists are emptied first, so they hold only the pieces and end
			// effects of this call.
			TSingleton<GoodsManager>.Singleton._effect.Clear();
			TSingleton<GoodsManager>.Singleton._piece.Clear();
			for (var i = 0; i < GridManager.Instance().getLevelConfig().getColumn(); i++)
			{
				for (var j = 0; j < GridManager.Instance().getLevelConfig().getRow(); j++)
				{
					var pos = new Vector2(i, j);
					var grid = getGrid(pos);
					{
						// The source cell is never a target.
						if (column == i && row == j) continue;
					}
					
					if (grid != null && grid.getHighestPiece() != null)
					{
						if (grid.isObstacle() && !Common.isStringAObstacleNeedCompute(grid.getHighestPiece().name))
							continue;
						
						if (grid.getHighestPiece().name != "digitalBomb"
						    && grid.getHighestPiece().name != "normal"
						    && grid.getHighestPiece().name != "lock"
						    && !streamNoChange) continue;
						
						// param[0] is the colour to match against the middle piece. It must be
						// present once any candidate reaches this test.
						if (grid.getMiddlePieceColor() != param[0]) continue;
						
						ret.Add(pos);
						
						FrameScheduler.Instance().add(delayFrames, delegate
						{
							// The middle piece is checked again when the scheduled frame fires,
							// because the board can change during the delay.
							if (GridManager.Instance().m_grids[(int) pos.x, (int) pos.y].middlePiece != null
							    && !Common.isStringBombs(grid.middlePiece.pieceColor))
							{		
								EffectManager.playBombFlyingEffect(
							                                           Common.getPiecePosition(column, row),
							                                           Common.getPiecePosition((int) pos.x, (int) pos.y),
							                                           delegate
							                                           {
								                                           if (grid.middlePiece != null)
								                                           {
									                                           var anim = grid.middlePiece.getGameObject()
									                                                          .GetComponentInChildren<Animator>();
									                                           if (anim != null)
									                                           {
										                                           TSingleton<GoodsManager>.Singleton._piece.Add(grid.middlePiece);
										                                           anim.enabled = true;
										                                           // The Animator is enabled and set to State 3 only
										                                           // after the flying effect's callback runs, and only
										                                           // if an Animator exists under the piece.
										                                           anim.SetInteger("State", 3);
										                                           TSingleton<GoodsManager>.Singleton._effect.Add(EffectManager.playBombEndEffect(
											                                                                               Common.getPiecePosition(grid.x, grid.y)));
									                                           }
								                                           }
							                                           }, eventName == "Coloring");
							}
						});
						// Targets fire 5 frames apart in column-then-row scan order: 0, 5, 10 and
						// so on.
						delayFrames += 5;
					}
				}
			}

			// The start effect lasts longer as more cells are hit. Ten targets give 10 * 0.11 +
			// 1.2 = 2.3.
			EffectManager.playBombStartEffect(Common.getPiecePosition(column, row) + new Vector3(0, 0, -0.1f),
			                                  ret.Count * 0.11f + 1.2f,
			                                  delegate { },
			                                  eventName == "Coloring");

			// dropLock is set for every call, even when no cell matched.
			GridManager.Instance().dropLock = true;

			return ret;
		}

		public static void sendEventToX(int column, int row, string eventName, string color)
		{
			var list = new List<Vector2>();
			var x = column;
			var y = row;
			// This loop walks down-left from the source. The loops after it walk up-left, up-right
			// and down-right, each stopping at the board edge. Only cells with a top piece are
			// queued, so the 3-frame steps skip empty cells.
			while (x >= 0 && y >= 0)
			{
				var pos = new Vector2(x--, y--);
				var grid = getGrid(pos);
				if (grid != null && grid.getHighestPiece() != null)
				{
					list.Add(pos);
				}
			}
			sendEventToGridByFrame(list, eventName, "down", color);

			list.Clear();
			x = column;
			y = row;
			while (x >= 0 && y < GridManager.Instance().getLevelConfig().getRow())
			{
				var pos = new Vector2(x--, y++);
				var grid = getGrid(pos);
				if (grid != null && grid.getHighestPiece() != null)
				{
					list.Add(pos);
				}
			}
			sendEventToGridByFrame(list, eventName, "left", color);

			list.Clear();
			x = column;
			y = row;
			while (x < GridManager.Instance().getLevelConfig().getColumn() && y < GridManager.Instance().getLevelConfig().getRow())
			{
				var pos = new Vector2(x++, y++);
				var grid = getGrid(pos);
				if (grid != null && grid.getHighestPiece() != null)
				{
					list.Add(pos);
				}
			}
			sendEventToGridByFrame(list, eventName, "left", color);

			list.Clear();
			x = column;
			y = row;
			while (x < GridManager.Instance().getLevelConfig().getColumn() && y >= 0)
			{
				var pos = new Vector2(x++, y--);
				var grid = getGrid(pos);
				if (grid != null && grid.getHighestPiece() != null)
				{
					list.Add(pos);
				}
			}
			sendEventToGridByFrame(list, eventName, "left", color);
		}
	}
}
