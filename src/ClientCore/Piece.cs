using UnityEngine;
using UnityEngine.EventSystems;

namespace ClientCore
{
    /// <summary>
    /// The input component on a board piece's object. x and y are the piece's cell, kept up to date
    /// by BasePiece.refreshComponent. A tap selects the piece (or swaps it with the selected
    /// neighbour), or is handed to the booster in use; a drag swaps the piece one cell toward the
    /// drag. Nothing is taken while the board is touch-locked or dropping.
    /// </summary>
    public class Piece : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Screen pixels the pointer must travel from the press before a drag becomes a swap.
        /// </summary>
        public const float DRAG_DISTANCE = 20f;

        public int x;
        public int y;

        private bool m_dragUsed;

        public void OnPointerClick(PointerEventData eventData)
        {
            GridManager manager = GridManager.Instance();
            if (!canTouch(manager))
            {
                return;
            }
            if (manager.clickDeleaget != null && !manager.clickDeleaget(x, y))
            {
                return;
            }
            if (manager.itemLock)
            {
                if (manager.gameItem != null)
                {
                    manager.gameItem.onClickPiece(x, y);
                }
                return;
            }
            BasePiece piece = manager.m_grids[x, y].getHighestPiece();
            if (piece != null)
            {
                manager.playPieceSelectedAnimation(piece);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            m_dragUsed = false;
            OnDrag(eventData);
        }

        /// <summary>
        /// The first time the pointer is far enough from where it was pressed, the piece is swapped
        /// along the larger axis of the drag; one drag makes at most one swap.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            if (m_dragUsed)
            {
                return;
            }
            Vector2 offset = eventData.position - eventData.pressPosition;
            if (offset.magnitude < DRAG_DISTANCE)
            {
                return;
            }
            m_dragUsed = true;

            GridManager manager = GridManager.Instance();
            if (!canTouch(manager) || manager.itemLock)
            {
                return;
            }
            Point direction;
            if (Mathf.Abs(offset.x) >= Mathf.Abs(offset.y))
            {
                direction = new Point(offset.x > 0 ? 1 : -1, 0);
            }
            else
            {
                direction = new Point(0, offset.y > 0 ? 1 : -1);
            }
            manager.exchangePiece(x, y, direction);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            m_dragUsed = false;
        }

        private bool canTouch(GridManager manager)
        {
            if (manager.m_grids == null || manager.level == null || !manager.level.isValid(x, y))
            {
                return false;
            }
            return !manager.touchLock && !manager.dropLock;
        }
    }
}
