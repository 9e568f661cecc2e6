using System;

namespace ClientCore
{
    /// <summary>
    /// The special combination of a swap: two specials swapped together, or a rainbow swapped with
    /// any piece, set off a combined effect even when no line is matched.
    /// </summary>
    public class SpecialCombian
    {
        private BasePiece m_first;
        private BasePiece m_second;
        private bool m_haveSpecial;

        public BasePiece firstPiece
        {
            get { return m_first; }
        }

        public BasePiece secondPiece
        {
            get { return m_second; }
        }

        public void resetVars()
        {
            m_first = null;
            m_second = null;
            m_haveSpecial = false;
        }

        /// <summary>
        /// Reads the two swapped pieces; a rainbow is any piece whose colour is "bomb".
        /// </summary>
        public void getSpecialTypes(BasePiece first, BasePiece second)
        {
            resetVars();
            if (first == null || second == null)
            {
                return;
            }
            m_first = first;
            m_second = second;
            bool rainbow = first.pieceColor == "bomb" || second.pieceColor == "bomb";
            bool bothSpecial = Common.isStringASpecial(first.name) && Common.isStringASpecial(second.name);
            m_haveSpecial = rainbow || bothSpecial;
        }

        public bool haveSpecialInExchange()
        {
            return m_haveSpecial;
        }

        /// <summary>
        /// Sets off the combined effect of the two pieces (the specials issue writes it).
        /// </summary>
        public void goSpecialCrush()
        {
            throw new NotImplementedException("SpecialCombian.goSpecialCrush");
        }
    }
}
