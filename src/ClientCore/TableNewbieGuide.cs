/*
 * Holds one tutorial-guide row and, while mapping it, converts the two piece-position string
 * arrays into lists of Point. MapData parses the fields in a fixed sequence. After m_PiecePos and
 * again after m_PiecePos2, it splits each entry on '#' into two ints before it continues with the
 * remaining fields.
 */
using System;
using System.Collections.Generic;

namespace ClientCore
{
    public class TableNewbieGuide : TableInterface
    {
        public int m_ID;
        public int m_NextId;
        public string m_GuideContent;
        public int m_HeadSide;
        public string[] m_HeadImgContentPos;
        public string[] m_GuideContentPos;
        public string[] m_OperationContentPos;
        public int m_ShowArrowImg;
        public int m_fingerAnimation;
        public int m_GuideType;
        public string m_transformPath;
        public string m_TutorialName;
        public int m_NextRound;
        public int m_UnlockLevel;
        public int m_Scene;
        public string[] m_PiecePos;
        /// <summary>
        /// Built from m_PiecePos during MapData; it is not assigned when that array is null or
        /// empty, so it stays null unless an earlier MapData call set it.
        /// </summary>
        public List<Point> pieces;
        public string[] m_PiecePos2;
        /// <summary>
        /// Built from m_PiecePos2 in the same way as pieces.
        /// </summary>
        public List<Point> pieces2;
        public int m_Rotation;
        public string m_WindowName;
        public	int m_needTap2;

        public TableNewbieGuide()
        {
        }

        public override void MapData(ISerializer s)
        {
            m_ID = MapIndex(s);
            s.Parse(ref m_NextId);
            s.Parse(ref m_GuideContent);
            s.Parse(ref m_HeadSide);
            s.Parse(ref m_HeadImgContentPos);
            s.Parse(ref m_GuideContentPos);
            s.Parse(ref m_OperationContentPos);
            s.Parse(ref m_ShowArrowImg);
            s.Parse(ref m_fingerAnimation);
            s.Parse(ref m_GuideType);
            s.Parse(ref m_transformPath);
            s.Parse(ref m_TutorialName);
            s.Parse(ref m_NextRound);
            s.Parse(ref m_UnlockLevel);
            s.Parse(ref m_Scene);
            s.Parse(ref m_PiecePos);

            // A new list is created on each call, so repeated MapData calls do not append to an
            // old list.
            if (m_PiecePos != null && m_PiecePos.Length > 0)
            {
                pieces = new List<Point>();
                for (int i = 0; i < m_PiecePos.Length; i++)
                {
                    // Each entry has the form x#z, so 3#5 gives Point(3, 5). Parts after a second
                    // '#' are ignored. An entry with no '#' makes posStr[1] throw
                    // IndexOutOfRangeException, and a non-numeric part makes int.Parse throw
                    // FormatException.
                    string[] posStr = m_PiecePos[i].Split('#');
                    int gridx = int.Parse(posStr[0]);
                    int gridz = int.Parse(posStr[1]);
                    Point p = new Point(gridx, gridz);
                    pieces.Add(p);
                }
            }

            // The second position array follows the first in the parse sequence and is converted
            // into pieces2 the same way.
            s.Parse(ref m_PiecePos2);
            if (m_PiecePos2 != null && m_PiecePos2.Length > 0)
            {
                pieces2 = new List<Point>();
                for (int i = 0; i < m_PiecePos2.Length; i++)
                {
                    string[] posStr = m_PiecePos2[i].Split('#');
                    int gridx = int.Parse(posStr[0]);
                    int gridz = int.Parse(posStr[1]);
                    Point p = new Point(gridx, gridz);
                    pieces2.Add(p);
                }
            }

            s.Parse(ref m_Rotation);
            s.Parse(ref m_WindowName);
            s.Parse(ref m_needTap2);
        }
    }
}
