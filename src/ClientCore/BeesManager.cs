/*
 * Turns bees into coom pieces once isOnCrush is set. Callers fill _beesPiece and _effect.
 * SplitCoom then despawns the effects and destroys each bee's object. It also plays a split effect
 * that places a coom on the bee's cell and spreads one more coom to a random neighbour.
 * isBeesSplit and isBeesSecond are true while those effects are pending, and both lists are
 * cleared at the end.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ClientCore;

namespace ClientCore
{
	public class BeesManager
	{
		/// <summary>
		/// Left, up, right and down offsets for the four neighbours.
		/// </summary>
		Point[] directions = new Point[]{new Point(-1, 0),new Point(0, 1),new Point(1, 0),new Point(0, -1)};

		public bool isOnCrush = false;
		public List<BasePiece> _beesPiece = null;
		public List<GameObject> _effect = null;
		public BeesManager()
		{
			_beesPiece = new List<BasePiece>();
			_effect = new List<GameObject>();
		}
			
		private bool _isBeesSplit = false;

		public bool isBeesSplit
		{
			get { return _isBeesSplit; }
		}

		private bool _isBeesSecond = false;

		public bool isBeesSecond
		{
			get { return _isBeesSecond; }
		}

		public void SplitCoom()
		{
			if(isOnCrush)
			{
				CreatCoom();
			}
		}
		void CreatCoom()
		{
			
			for(int j=0;j<_effect.Count;j++)
			{
				if(_effect[j] != null)
				{

					TSingleton<PrefabPoolManager>.Singleton.DespawnObject(_effect[j],PREFAB_TYPE.EFFECT);

				}
			}
			for(int j=0;j<_beesPiece.Count;j++)
			{
				// Saved before the bee object is destroyed, so the delayed callback still knows
				// the bee's cell.
				Grid localTarget = _beesPiece[j].getGrid();

				UnityEngine.Object.Destroy(_beesPiece[j].getGameObject());
				// Every bee sets this flag, but whichever split callback finishes first clears it.
				_isBeesSplit = true;
				EffectManager.playBeesSplitEffect(Common.getPiecePosition(localTarget.x, localTarget.y), new Vector3(0, 0, 0),()=>{
					if(localTarget.topPiece != null)
					{
						UnityEngine.Object.Destroy(localTarget.topPiece.getGameObject());
					}
					_isBeesSplit = false;
					localTarget.topPiece = PieceCreater.createPieceByConfigName("coom", localTarget.x, localTarget.y);
				});
				CreatAnother(_beesPiece[j].getGrid());
			}
			// Resets state, so a second SplitCoom does nothing until isOnCrush is set again.
			isOnCrush = false;
			_beesPiece.Clear();
			_effect.Clear();

		}


		void CreatAnother(Grid grid)//寻找可召唤蜜蜂
		{
			Dictionary<Grid,int> dict = getBeesGrids(grid);
			applyBeesToRandomGrid(dict, grid);
		}

		Dictionary<Grid,int> getBeesGrids(Grid grid)
		{
			Dictionary<Grid,int> candidates = new Dictionary<Grid,int>();
			GridManager gridManager = GridManager.Instance();
			for (int i = 0; i < 4; i++)
			{
				Point neighbour = new Point(grid.x + directions[i].x, grid.y + directions[i].y);
				// A neighbour qualifies when it is inside the level, its highest piece exists and
				// is neither coom nor bees, and it is not an obstacle.
				if (gridManager.getLevelConfig().isValid(neighbour.x, neighbour.y) && !candidates.ContainsKey(gridManager.m_grids[neighbour.x, neighbour.y]) && gridManager.m_grids[neighbour.x, neighbour.y].getHighestPiece() != null && gridManager.m_grids[neighbour.x, neighbour.y].getHighestPiece().name != "coom" && gridManager.m_grids[neighbour.x, neighbour.y].getHighestPiece().name != "bees" && !gridManager.m_grids[neighbour.x, neighbour.y].isObstacle())
				{
					// The value is the direction index, which applyBeesToRandomGrid does not read.
					candidates.Add(gridManager.m_grids[neighbour.x, neighbour.y], i);
				}
			}
			return candidates;
		}

		private void applyBeesToRandomGrid(Dictionary<Grid,int> candidates,Grid grid)
		{
			Grid target = null;
			if (target == null && candidates.Count > 0)
			{
				var iterator = candidates.GetEnumerator();
				// One draw, so each candidate is taken equally often.
				int pick = ToolsFunctions.GetRandom(0, candidates.Count);
				// Advances pick+1 times, so target ends as the entry at position pick in
				// enumeration order.
				for (int i = 0; i <= pick; i++)
				{
					if (iterator.MoveNext())
					{
						var item = iterator.Current;
						target = item.Key;
					}
				}
			}

			if (target != null && !target.isObstacle())
			{
				var effectType = PIECE_EFFCT_TYPE.BEES_FENLIESHANG;
				// Neighbours differ on one axis only, so one branch applies; for example a target
				// one column to the right gives BEES_FENLIEYOU.
				if (target.x - grid.x > 0)
				{
					effectType = PIECE_EFFCT_TYPE.BEES_FENLIEYOU;
				}
				if (target.x - grid.x < 0)
				{
					effectType = PIECE_EFFCT_TYPE.BEES_FENLIEZUO;
				}
				if (target.y - grid.y > 0)
				{
					effectType = PIECE_EFFCT_TYPE.BEES_FENLIESHANG;
				}
				if (target.y - grid.y < 0)
				{
					effectType = PIECE_EFFCT_TYPE.BEES_FENLIEXIA;
				}
				// Stays true if the target holds bees when the effect ends, because that path
				// returns before clearing it.
				_isBeesSecond = true;
				EffectManager.playBeesFenlieEffect(Common.getPiecePosition(grid.x, grid.y), new Vector3(0, 0, 0),()=>{
					// If a coom already landed there, it is destroyed and another spread is tried
					// from the other candidates before a new coom is placed.
					if(target.topPiece!=null && target.topPiece.name == "coom")
					{
						UnityEngine.Object.Destroy(target.topPiece.getGameObject());
						candidates.Remove(target);
						applyBeesToRandomGrid(candidates,grid);
					}
					if(target.topPiece != null && target.topPiece.name == "bees")
					{
						return;
					}
					_isBeesSecond = false;
					target.topPiece = PieceCreater.createPieceByConfigName("coom", target.x, target.y);
				},effectType);
			}

		}

	}
}
