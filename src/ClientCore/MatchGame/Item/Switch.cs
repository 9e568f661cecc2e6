/*
 * Implements a board item that swaps two adjacent pieces picked by two taps. onClickPiece keeps
 * the first eligible tapped piece in firstPiece and enlarges it, and a later tap on a different
 * eligible piece passes both to exchangePiece. That method swaps their coordinates and grid slots,
 * animates both moves and reports the use when the second move ends. After 0.6 seconds it spends
 * one stored switch, saves the user record and resets the item panel.
 */
using System;
using UnityEngine;
using ClientCore.MatchGame.Piece;

namespace ClientCore.MatchGame.Item
{
    public class Switch : BaseItem
    {
        private GameObject  effect;
        private BasePiece   firstPiece;

        public Switch(Action action) : base(action)
        {
            itemID = 7;
        }

        private void exchangePiece(BasePiece piece1, BasePiece piece2)
        {
            // Only orthogonal neighbours pass, because the Manhattan distance must be at most 1.
            // For example, (2,3) and (3,3) give 1 and are swapped, while (2,3) and (3,4) give 2,
            // so the call does nothing and the first piece stays selected.
            if (Mathf.Abs(piece1.x - piece2.x) + Mathf.Abs(piece1.y - piece2.y) <= 1)
            {
                // Coordinates are swapped through a temporary Point so that the grid writes below
                // place each piece in its new cell.
                Point     point       = new Point(piece1.x, piece1.y);
                piece1.x = piece2.x;
                piece1.y = piece2.y;
                piece2.x = point.x;
                piece2.y = point.y;

                GridManager.Instance().gameItem = null;
                GridManager.Instance().m_grids[piece1.x, piece1.y].middlePiece = piece1;
                GridManager.Instance().m_grids[piece2.x, piece2.y].middlePiece = piece2;

                LeanTween.move(piece1.getGameObject(), Common.getPiecePosition(piece1.x, piece1.y), 0.4f).setEase(LeanTweenType.easeOutQuad);
                // Both tweens last 0.4 seconds and only the second one reports completion, so
                // onItemUsed fires once, after both pieces have arrived.
                LeanTween.move(piece2.getGameObject(), Common.getPiecePosition(piece2.x, piece2.y), 0.4f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() =>
                {
                    onItemUsed();
                });

                piece1.refreshComponent();
                piece2.refreshComponent();
                removeEffect();
                // The 0.6-second delay outlasts the 0.4-second moves, so this bookkeeping runs
                // after the pieces settle. Only piece1, the first tapped piece now sitting in the
                // second cell, is checked for the collect drop.
                LeanTween.delayedCall(0.6f, () =>
                {
                    if (piece1.pieceColor == "collect")
                        (piece1 as Collect).dropOut();

                    UserSetting userSetting = GameRecord.User;
                    userSetting.itemSwitchCount --;
                    TSingleton<GameRecord>.Singleton.SaveUser(true);
                    GameItemManager.instance.initItem();
                    GamePanelControl.instance.itemsMask.gameObject.SetActive(false);
                    GameItemManager.instance.items[1].transform.SetParent(GamePanelControl.instance.propsItems.transform);

                });
            }
        }

        private bool isPieceCanSwitch(BasePiece piece)
        {
            // A piece can be switched unless it lies on the bottom layer or its name is one that
            // Common lists as an obstacle this item cannot hit.
            return piece.layer != "bottom" && !Common.isStringAObstacleSwitchCannotHit(piece.name);
        }

        public override void onClickPiece(int x, int y)
        {
            if (firstPiece == null && GridManager.Instance().m_grids[x, y].getHighestPiece() != null && isPieceCanSwitch(GridManager.Instance().m_grids[x, y].getHighestPiece()))
            {
                firstPiece = GridManager.Instance().m_grids[x, y].getHighestPiece();
                playEffect();
            }

            // On the first tap the piece just stored equals the tapped piece, so this branch waits
            // for a second tap on a different cell.
            if (firstPiece != null && GridManager.Instance().m_grids[x, y].getHighestPiece() != null && (GridManager.Instance().m_grids[x, y].getHighestPiece() != firstPiece) && isPieceCanSwitch(GridManager.Instance().m_grids[x, y].getHighestPiece()))
                exchangePiece(firstPiece, GridManager.Instance().m_grids[x, y].getHighestPiece());
        }

        public override void onItemCanceled()
        {
            base.onItemCanceled();
            removeEffect();
        }

        private void playEffect()
        {
            LeanTween.scale(firstPiece.getGameObject(), new Vector3(1.2f, 1.2f, 1f), 0.4f).setEase(LeanTweenType.easeOutQuad);
        }

        private void removeEffect()
        {
            if (firstPiece != null)
                LeanTween.scale(firstPiece.getGameObject(), new Vector3(1f, 1f, 1f), 0.4f).setEase(LeanTweenType.easeOutQuad);
        }
    }
}
