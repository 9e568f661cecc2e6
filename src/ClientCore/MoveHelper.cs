using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// Move hints: shows a swap that would match when the player has rested, and reshuffles the
    /// board when no swap can match.
    /// </summary>
    public static class MoveHelper
    {
        private static readonly List<GameObject> s_hintPieces = new List<GameObject>();
        private static readonly List<GameObject> s_hintEffects = new List<GameObject>();

        /// <summary>
        /// Stops a shown hint: the hinted pieces go back to their size and the hint effects to the
        /// pool.
        /// </summary>
        public static void resetPiece()
        {
            for (int i = 0; i < s_hintPieces.Count; i++)
            {
                GameObject piece = s_hintPieces[i];
                if (piece != null)
                {
                    LeanTween.cancel(piece);
                    piece.transform.localScale = new Vector3(1f, 1f, 1f);
                }
            }
            s_hintPieces.Clear();
            for (int i = 0; i < s_hintEffects.Count; i++)
            {
                if (s_hintEffects[i] != null)
                {
                    TSingleton<PrefabPoolManager>.Singleton.DespawnObject(s_hintEffects[i], PREFAB_TYPE.EFFECT);
                }
            }
            s_hintEffects.Clear();
        }

        /// <summary>
        /// On each rest: clears the last hint and reshuffles when no swap can match (the matching
        /// issue writes the search).
        /// </summary>
        public static void onIdleStateEnter()
        {
            resetPiece();
            throw new NotImplementedException("MoveHelper.onIdleStateEnter: move search");
        }

        public static void showMoveHint()
        {
            throw new NotImplementedException("MoveHelper.showMoveHint");
        }

        public static void refreshAllPiece()
        {
            throw new NotImplementedException("MoveHelper.refreshAllPiece");
        }
    }
}
