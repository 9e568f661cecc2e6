using UnityEngine;
using ClientCore;

/// <summary>
/// Sits beside a piece's Animator. When the swap state ends (PieceAnimatorState), it finds the
/// board piece this object belongs to and tells it, which lets GridManager go on once both
/// swapped pieces have finished.
/// </summary>
public class PieceSwapAnimation : MonoBehaviour
{
    public void FinishSwapAnimation(AnimatorStateInfo stateInfo)
    {
        BasePiece piece = findPiece();
        if (piece != null)
        {
            piece.ExitAnimationState(stateInfo);
        }
    }

    /// <summary>
    /// The piece whose object is this one or holds it: first in the cell named by the Piece
    /// component (the swap has already moved the coordinates), then anywhere on the board.
    /// </summary>
    private BasePiece findPiece()
    {
        GridManager manager = GridManager.Instance();
        if (manager.m_grids == null)
        {
            return null;
        }
        Piece input = GetComponentInParent<Piece>();
        if (input != null && input.x >= 0 && input.y >= 0 && input.x < manager.m_grids.GetLength(0) && input.y < manager.m_grids.GetLength(1))
        {
            BasePiece piece = pieceInGrid(manager.m_grids[input.x, input.y]);
            if (piece != null)
            {
                return piece;
            }
        }
        for (int i = 0; i < manager.m_grids.GetLength(0); i++)
        {
            for (int j = 0; j < manager.m_grids.GetLength(1); j++)
            {
                BasePiece piece = pieceInGrid(manager.m_grids[i, j]);
                if (piece != null)
                {
                    return piece;
                }
            }
        }
        return null;
    }

    private BasePiece pieceInGrid(ClientCore.Grid grid)
    {
        if (grid == null)
        {
            return null;
        }
        BasePiece[] pieces = { grid.middlePiece, grid.topPiece, grid.bottomPiece, grid.underPiece };
        for (int i = 0; i < pieces.Length; i++)
        {
            if (pieces[i] != null && owns(pieces[i].getGameObject()))
            {
                return pieces[i];
            }
        }
        return null;
    }

    private bool owns(GameObject root)
    {
        if (root == null)
        {
            return false;
        }
        for (Transform t = transform; t != null; t = t.parent)
        {
            if (t.gameObject == root)
            {
                return true;
            }
        }
        return false;
    }
}
