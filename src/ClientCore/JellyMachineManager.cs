using System.Collections.Generic;

namespace ClientCore
{
    /// <summary>
    /// The jelly machines of the board. Once a move GridManager.checkJellyMachine collects the
    /// active ones through AddJellyPos, which sets each to work: a machine makes black chocolate
    /// next to it when there is none on the board, unless black chocolate was crushed this move
    /// (isChocCrush, set by Blackchoc).
    /// </summary>
    public class JellyMachineManager
    {
        public List<BasePiece> jellyMachinePieces = new List<BasePiece>();
        public bool isChocCrush = false;

        public void AddJellyPos(BasePiece piece)
        {
            if (piece == null || jellyMachinePieces.Contains(piece))
            {
                return;
            }
            jellyMachinePieces.Add(piece);
            piece.onBomb();
        }
    }
}
