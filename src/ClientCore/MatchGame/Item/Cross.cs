/*
 * Item with id 8 whose piece-click handler does nothing.
 */
using System;

namespace ClientCore.MatchGame.Item
{
    public class Cross : BaseItem
    {
        public Cross(Action action)
            : base(action)
        {
            itemID = 8;
        }

        public override void onClickPiece(int x, int y)
        {

        }
    }
}
