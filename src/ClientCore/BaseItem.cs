/*
 * Handles a usable game item. Clicking it locks the board and registers it as GridManager's
 * current item, and subclasses handle the piece taps. When it is used, onItemUsed unlocks the
 * board, crushes hiddens, forces the check-and-crush state, and then runs the constructor callback
 * and itemStat.
 */
using System;
using UnityEngine;

namespace ClientCore
{
	public class BaseItem
	{
		public int itemID = 0;

		System.Action callBack;

		public BaseItem(System.Action action)
		{
			this.callBack = action; 
		}
		public virtual void onClickItem()
		{
			GridManager.Instance().itemLock = true;
			GridManager.Instance().gameItem = this;
			GridManager.Instance().resizeTouchedPiece();
		}
		public virtual void onClickPiece(int x, int y)
		{
			
		}
		public virtual void onItemUsed()
		{
			GridManager.Instance().itemLock = false;
			GridManager.Instance().gameItem = null;
			MoveHelper.resetPiece();
			GridManager.Instance().resizeTouchedPiece();
			GridManager.Instance().hiddenManager.crushHiddens();
			MainState_CheckAndCrush.Instance().haveCrushed = true;
			GridManager.Instance().getMain().GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
			// Runs after the state change, so the callback sees the board already in
			// check-and-crush; a null action passed to the constructor throws here.
			callBack();
			itemStat();
		}
		public virtual void itemStat()
		{

		}
		public virtual void onItemCanceled()
		{

		}
	}
}
