using System.Collections.Generic;
using ClientCore.MatchGame.Piece;

namespace ClientCore
{
    /// <summary>
    /// The hidden objects (bears) under the board of a hidden-goal level. After every crush,
    /// crushHiddens uncovers each bear whose whole rectangle is free of ice.
    /// </summary>
    public class HiddenManager
    {
        private List<Bear> _hiddens = new List<Bear>();
        private bool _inited = false;

        public List<Bear> hiddens
        {
            get { return _hiddens; }
        }

        /// <summary>
        /// Places the level's bears: each HiddenType lists the from and to corners of its bears in
        /// turn. Runs once; crushHiddens runs it if nobody has.
        /// </summary>
        public void initHiddens()
        {
            if (_inited)
            {
                return;
            }
            _inited = true;
            List<HiddenType> types = GridManager.Instance().getLevelConfig().getHidden();
            for (int i = 0; i < types.Count; i++)
            {
                List<Point> corners = types[i].list;
                for (int j = 0; j + 1 < corners.Count; j += 2)
                {
                    _hiddens.Add(new Bear(corners[j], corners[j + 1]));
                }
            }
        }

        public void crushHiddens()
        {
            if (GridManager.Instance().m_grids == null)
            {
                return;
            }
            initHiddens();
            for (int i = 0; i < _hiddens.Count; i++)
            {
                Bear bear = _hiddens[i];
                if (!bear.isCrushing && bear.canCrush())
                {
                    bear.onCrush("Normal");
                }
            }
        }
    }
}
