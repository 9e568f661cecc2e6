/*
 * Item with id 9. A click runs the base click handling, then MoveHelper.refreshAllPiece, then
 * marks the item used.
 */
using System;

namespace ClientCore.MatchGame.Item
{
    public class Refresh : BaseItem
    {
        public Refresh(Action action)
            : base(action)
        {
            itemID = 9;
        }

        public override void onClickItem()
        {
            base.onClickItem();

            MoveHelper.refreshAllPiece();

            onItemUsed();
        }
    }
}
