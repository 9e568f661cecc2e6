using UnityEngine;
using ClientCore;

/// <summary>
/// Sits beside a piece's Animator. While the animator plays a swap state (tagged "Swap") it slides
/// the piece from where it stood to its new cell (the swap has already moved the coordinates).
/// When the swap state ends (PieceAnimatorState), it puts the piece on its cell, finds the board
/// piece this object belongs to and tells it, which lets GridManager go on once both swapped
/// pieces have finished.
/// </summary>
public class PieceSwapAnimation : MonoBehaviour
{
    private bool m_sliding;
    private Vector3 m_from;

    private void Update()
    {
        Animator animator = GetComponent<Animator>();
        if (animator == null || !animator.isActiveAndEnabled || !animator.GetCurrentAnimatorStateInfo(0).IsTag("Swap"))
        {
            m_sliding = false;
            return;
        }
        if (!m_sliding)
        {
            m_sliding = true;
            m_from = transform.position;
        }
        transform.position = Vector3.Lerp(m_from, cellPosition(), Mathf.Min(1f, animator.GetCurrentAnimatorStateInfo(0).normalizedTime));
    }

    public void FinishSwapAnimation(AnimatorStateInfo stateInfo)
    {
        m_sliding = false;
        transform.position = cellPosition();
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

    /// <summary>
    /// The world position of the cell named by the Piece component, at the object's own depth.
    /// </summary>
    private Vector3 cellPosition()
    {
        Piece input = GetComponentInParent<Piece>();
        if (input == null)
        {
            return transform.position;
        }
        Vector3 cell = Common.getPiecePosition(input.x, input.y);
        return new Vector3(cell.x, cell.y, transform.position.z);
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
