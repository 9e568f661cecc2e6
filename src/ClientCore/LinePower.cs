namespace ClientCore
{
    /// <summary>
    /// Story energy: won in levels and spent to play story points. Kept in UserSetting.linePower;
    /// every change is saved and shown on the main panel.
    /// </summary>
    public class LinePower
    {
        private static LinePower _instance;

        public static LinePower instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LinePower();
                }
                return _instance;
            }
        }

        private LinePower()
        {
        }

        public int linePower
        {
            get { return GameRecord.User.linePower; }
        }

        /// <summary>
        /// Repairs a negative saved value and shows the current one.
        /// </summary>
        public void Init()
        {
            if (GameRecord.User.linePower < 0)
            {
                GameRecord.User.linePower = 0;
                TSingleton<GameRecord>.Singleton.SaveUser(true);
            }
            TSingleton<UIManager>.Singleton.OnDataChange("MainPanel", "ChangeLinePower");
        }

        /// <summary>
        /// Spends count if there is that much; otherwise nothing changes and false comes back.
        /// </summary>
        public bool UseLinePower(int count)
        {
            if (count < 0 || linePower < count)
            {
                return false;
            }
            SetLinePower(linePower - count);
            return true;
        }

        public void AddLinePower(int count)
        {
            if (count <= 0)
            {
                return;
            }
            SetLinePower(linePower + count);
        }

        private void SetLinePower(int value)
        {
            GameRecord.User.linePower = value;
            TSingleton<GameRecord>.Singleton.SaveUser(true);
            TSingleton<UIManager>.Singleton.OnDataChange("MainPanel", "ChangeLinePower");
        }
    }
}
