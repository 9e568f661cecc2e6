/*
 * Holds one Table object per game table for the life of the singleton. Each is created empty with
 * its resource name in its field initializer, and loading fills it in place. Because Load clears
 * and refills the same object, a caller that kept a Table from a property sees the new rows after
 * a reload without fetching it again. The constructor is private, so the instance is reached only
 * through TSingleton<TableDB>.Singleton.
 */
namespace ClientCore
{
    /// <summary>
    /// Every table of the game, read from Resources "Tables/&lt;Name&gt;". The audio tables are
    /// loaded first by LoadAudioTable (before the download step), all by LoadTables. A table
    /// that is not loaded yet is empty, not null.
    /// </summary>
    public class TableDB : TSingleton<TableDB>
    {
        /// <summary>
        /// Each string here is both the table's name in log messages and its file name under
        /// Resources/Tables/, so it must match the asset's name exactly.
        /// </summary>
        private readonly Table<TableAudioBus> m_AudioBusTable = new Table<TableAudioBus>("AudioBus");
        private readonly Table<TableAudioFile> m_AudioFileTable = new Table<TableAudioFile>("AudioFile");
        private readonly Table<TableAudioGlobal> m_AudioGlobalTable = new Table<TableAudioGlobal>("AudioGlobal");
        /// <summary>
        /// SoundFile is declared beside the audio tables, but LoadAudioTable skips it. Only
        /// LoadTables reads it, right after GameConfig.
        /// </summary>
        private readonly Table<TableSoundFile> m_SoundFileTable = new Table<TableSoundFile>("SoundFile");

        /// <summary>
        /// The tables from here on are read only by LoadTables. Until then RowCount is 0 and every
        /// id lookup returns null with a warning.
        /// </summary>
        private readonly Table<TableGameConfig> m_GameConfigTable = new Table<TableGameConfig>("GameConfig");
        private readonly Table<TablePieceEffect> m_PieceEffectTable = new Table<TablePieceEffect>("PieceEffect");
        private readonly Table<TableRowUIConfig> m_UIConfigTable = new Table<TableRowUIConfig>("UIConfig");
        private readonly Table<TableRowSceneConfig> m_SceneConfigTable = new Table<TableRowSceneConfig>("SceneConfig");
        private readonly Table<TablePiece> m_PieceTable = new Table<TablePiece>("Piece");
        private readonly Table<TableObstacle> m_ObstacleTable = new Table<TableObstacle>("Obstacle");
        private readonly Table<TableNewbieGuide> m_NewbieGuideTable = new Table<TableNewbieGuide>("NewbieGuide");
        private readonly Table<TableRestaurantProfit> m_RestaurantProfitTable = new Table<TableRestaurantProfit>("RestaurantProfit");
        private readonly Table<TableIAP> m_IAPTable = new Table<TableIAP>("IAP");
        private readonly Table<TableGoods> m_GoodsTable = new Table<TableGoods>("Goods");
        private readonly Table<TableItems> m_ItemsTable = new Table<TableItems>("Items");
        private readonly Table<TableItem> m_ItemTable = new Table<TableItem>("Item");
        private readonly Table<TableNormalItem> m_NormalItemTable = new Table<TableNormalItem>("NormalItem");
        private readonly Table<TableStoryPoint> m_StoryPointTable = new Table<TableStoryPoint>("StoryPoint");
        private readonly Table<TableLevelGold> m_LevelGoldTable = new Table<TableLevelGold>("LevelGold");
        private readonly Table<TableActivity> m_ActivityTable = new Table<TableActivity>("Activity");
        private readonly Table<TableStep> m_StepTable = new Table<TableStep>("Step");
        private readonly Table<TableFoods> m_FoodsTable = new Table<TableFoods>("Foods");
        private readonly Table<TableDailyReward> m_DailyRewardTable = new Table<TableDailyReward>("DailyReward");
        private readonly Table<TableRewardImage> m_RewardImageTable = new Table<TableRewardImage>("RewardImage");
        private readonly Table<TableDifficultControl> m_DifficultControl = new Table<TableDifficultControl>("DifficultControl");
        private readonly Table<TableCharacters> m_Characters = new Table<TableCharacters>("Characters");
        private readonly Table<TableCharactersInfo> m_CharactersInfoTable = new Table<TableCharactersInfo>("CharactersInfo");
        private readonly Table<TableCharactersDialog> m_CharactersDialogTable = new Table<TableCharactersDialog>("CharactersDialog");
        private readonly Table<TableLoading> m_LoadingTable = new Table<TableLoading>("Loading");
        private readonly Table<TablePlayerMovePath> m_PlayerMovePath = new Table<TablePlayerMovePath>("PlayerMovePath");

        /// <summary>
        /// Private, so TSingleton's reflection lookup is the only way to build it and no second
        /// TableDB can be made with new.
        /// </summary>
        private TableDB()
        {
        }

        /// <summary>
        /// Reads AudioBus, AudioFile and AudioGlobal. Each Load clears its table first, so calling
        /// this twice replaces the rows rather than adding to them. A missing file is logged by
        /// Table and leaves that table empty.
        /// </summary>
        public void LoadAudioTable()
        {
            m_AudioBusTable.Load();
            m_AudioFileTable.Load();
            m_AudioGlobalTable.Load();
        }

        /// <summary>
        /// Loads every table, the audio engine's again too (GameLauncher has no step before this).
        /// Calling it again reads the files again.
        /// </summary>
        public void LoadTables()
        {
            // When LoadAudioTable already ran, the three audio tables are read a second time here.
            // Since Load replaces rows, they still end with one copy each.
            LoadAudioTable();
            // Every Load result is dropped: a missing file logs an error and leaves that table
            // empty, and the remaining tables still load.
            m_GameConfigTable.Load();
            // A bad number or bool cell throws out of that table's Load, so LoadTables stops
            // there. That table keeps the rows read before the bad one, and the tables after it
            // are not reloaded.
            m_SoundFileTable.Load();
            m_PieceEffectTable.Load();
            m_UIConfigTable.Load();
            m_SceneConfigTable.Load();
            m_PieceTable.Load();
            m_ObstacleTable.Load();
            m_NewbieGuideTable.Load();
            m_RestaurantProfitTable.Load();
            m_IAPTable.Load();
            m_GoodsTable.Load();
            m_ItemsTable.Load();
            m_ItemTable.Load();
            m_NormalItemTable.Load();
            m_StoryPointTable.Load();
            m_LevelGoldTable.Load();
            m_ActivityTable.Load();
            m_StepTable.Load();
            m_FoodsTable.Load();
            m_DailyRewardTable.Load();
            m_RewardImageTable.Load();
            m_DifficultControl.Load();
            m_Characters.Load();
            m_CharactersInfoTable.Load();
            m_CharactersDialogTable.Load();
            m_LoadingTable.Load();
            // PlayerMovePath is read last, so a call that returns normally has run Load on all 30
            // tables.
            m_PlayerMovePath.Load();
        }

        /// <summary>
        /// Every property returns the same Table object each time; its rows change in place when a
        /// load runs.
        /// </summary>
        public Table<TableAudioBus> AudioBusTable
        {
            get { return m_AudioBusTable; }
        }

        public Table<TableAudioFile> AudioFileTable
        {
            get { return m_AudioFileTable; }
        }

        public Table<TableAudioGlobal> AudioGlobalTable
        {
            get { return m_AudioGlobalTable; }
        }

        /// <summary>
        /// SoundFile's rows stay empty until LoadTables runs, even after LoadAudioTable.
        /// </summary>
        public Table<TableSoundFile> SoundFileTable
        {
            get { return m_SoundFileTable; }
        }

        public Table<TableGameConfig> GameCofnigTable
        {
            get { return m_GameConfigTable; }
        }

        public Table<TablePieceEffect> PieceEffctTable
        {
            get { return m_PieceEffectTable; }
        }

        public Table<TableRowUIConfig> UIConfigTable
        {
            get { return m_UIConfigTable; }
        }

        public Table<TableRowSceneConfig> SceneConfigTable
        {
            get { return m_SceneConfigTable; }
        }

        public Table<TablePiece> PieceTable
        {
            get { return m_PieceTable; }
        }

        public Table<TableObstacle> ObstacleTable
        {
            get { return m_ObstacleTable; }
        }

        public Table<TableNewbieGuide> NewbieGuideTable
        {
            get { return m_NewbieGuideTable; }
        }

        public Table<TableRestaurantProfit> RestaurantProfitTable
        {
            get { return m_RestaurantProfitTable; }
        }

        public Table<TableIAP> IAPTable
        {
            get { return m_IAPTable; }
        }

        public Table<TableGoods> GoodsTable
        {
            get { return m_GoodsTable; }
        }

        public Table<TableItems> ItemsTable
        {
            get { return m_ItemsTable; }
        }

        public Table<TableItem> ItemTable
        {
            get { return m_ItemTable; }
        }

        public Table<TableNormalItem> NormalItemTable
        {
            get { return m_NormalItemTable; }
        }

        public Table<TableStoryPoint> StoryPointTable
        {
            get { return m_StoryPointTable; }
        }

        public Table<TableLevelGold> LevelGoldTable
        {
            get { return m_LevelGoldTable; }
        }

        public Table<TableActivity> ActivityTable
        {
            get { return m_ActivityTable; }
        }

        public Table<TableStep> StepTable
        {
            get { return m_StepTable; }
        }

        public Table<TableFoods> FoodsTable
        {
            get { return m_FoodsTable; }
        }

        /// <summary>
        /// ActivityTable and DailyRewardTable hold rows of the same shape, read by the same
        /// sequence of Parse calls, but they come from separate files.
        /// </summary>
        public Table<TableDailyReward> DailyRewardTable
        {
            get { return m_DailyRewardTable; }
        }

        public Table<TableRewardImage> RewardImageTable
        {
            get { return m_RewardImageTable; }
        }

        /// <summary>
        /// DifficultControl, Characters and PlayerMovePath are named without the Table suffix the
        /// others use, but each returns a Table like the rest.
        /// </summary>
        public Table<TableDifficultControl> DifficultControl
        {
            get { return m_DifficultControl; }
        }

        public Table<TableCharacters> Characters
        {
            get { return m_Characters; }
        }

        public Table<TableCharactersInfo> CharactersInfoTable
        {
            get { return m_CharactersInfoTable; }
        }

        public Table<TableCharactersDialog> CharactersDialogTable
        {
            get { return m_CharactersDialogTable; }
        }

        public Table<TableLoading> LoadingTable
        {
            get { return m_LoadingTable; }
        }

        public Table<TablePlayerMovePath> PlayerMovePath
        {
            get { return m_PlayerMovePath; }
        }
    }
}
