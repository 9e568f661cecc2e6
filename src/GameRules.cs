/*
 * Holds a match-3 level definition loaded from editor JSON and derives its play data. The Level
 * constructor loads the config, then builds the grid mask and range, goal targets, portals,
 * conveyors, hidden items, ports, collect goals and a piece generator, in that order. Later steps
 * append to the targets list that initTargets creates, so the order matters. Accessors expose
 * config values and derived lists. The reduce-choice methods pick basic colours, piece ids up to
 * 6, from the piece settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ClientCore;

/// <summary>
/// Bounding box of playable cells in column (x) and row (y) terms. Spans are inclusive: minX 2 and
/// maxX 5 give a column span of 4.
/// </summary>
public struct GridRange
{
    public int minX;
    public int minY;
    public int maxX;
    public int maxY;
    public int maxRowSpan { get { return maxY - minY + 1; } }
    public int maxColSpan { get { return maxX - minX + 1; } }
    public override string ToString()
    {
        return String.Format("minX;{0},minY:{1},maxX:{2},maxY:{3}", minX, minY, maxX, maxY);
    }
}

public class Level
{
    private int _BossHp;
    private int _bossID;
    /// <summary>
    /// Starts as common, is replaced by config.leveltype when present, and initTargets may then
    /// force it to collect, boss or weekly.
    /// </summary>
    private string _levelType = "common";
    public MatchGame.MapEditor.EditorModelLevel config;
    private List<List<Point>> conveyors;
    /// <summary>
    /// Indexed [column, row]; true marks a playable cell.
    /// </summary>
    private bool[,] gridMap;
    private List<HiddenType> hiddens;
    public string levelname;
    public TARGET_TYPE m_TargetType;
    private List<PortalType> portals;
    private List<PortType> ports;
    private List<MatchGame.MapEditor.EditorModelPieceItem> targets;
    private PieceGenerator _pieceGenerator;
    public GridRange gridRang;

    /// <summary>
    /// A null or empty JSON string loads the level by its id as a name; any other string is parsed
    /// directly.
    /// </summary>
    public Level(int id, string _jsonStr = "")
    {
        levelId = id;
        levelname = levelId.ToString();
        if (string.IsNullOrEmpty(_jsonStr))
        {
            loadJson();
        }
        else
        {
            loadJsonFromStr(_jsonStr);
        }
        // The minimums start at 12 and 9 and the maximums at 0, so SetGridRange can only widen the
        // box outward from those starting values.
        gridRang.minX = 12;
        gridRang.minY = 9;
        initGridMap();
        Debug.Log(gridRang.ToString());
        // initGridMap must run first because the stream target in initTargets counts valid cells.
        // initTargets must precede initHiddens and initCollect, which add to its targets list.
        initTargets();
        initPortals();
        initConveyor();
        initHiddens();
        initPorts();
        initCollect();
        InitGenerator();
    }

    public int levelId { get; private set; }


    public PieceGenerator pieceGenerator
    {
        get { return _pieceGenerator; }
    }

    /// <summary>
    /// Builds the generator from two conditions, default at priority 100 and shape at 150, and
    /// calls Setup once.
    /// </summary>
    private void InitGenerator()
    {
        var conditions = new List<IGenerateCondition>();
        var defaultCondition = new GenerateConditionDefault();
        defaultCondition.priority = 100;
        conditions.Add(defaultCondition);
        var shape = new GenerateConditionShape();
        shape.priority = 150;
        conditions.Add(shape);
        _pieceGenerator = new PieceGenerator(conditions);
        _pieceGenerator.Setup();
    }

    public int getBoss()
    {
        return _bossID;
    }

    public int getBossHp()
    {
        return _BossHp;
    }

    public int getColumn()
    {
        return config.column;
    }

    public List<List<Point>> getConveyor()
    {
        return conveyors;
    }

    /// <summary>
    /// Counts playable cells by passing every column and row through isValid; a grid string with 70
    /// ones gives 70.
    /// </summary>
    public int getGridCount()
    {
        var count = 0;
        for (var i = 0; i < getColumn(); i++) for (var j = 0; j < getRow(); j++) if (isValid(i, j)) count++;
        return count;
    }

    /// <summary>
    /// Builds a fresh list on each call, adding two points per config entry, from then to. Unlike
    /// initHiddens, it also copies each group's type.
    /// </summary>
    public List<HiddenType> getHidden()
    {
        var hiddenList = new List<HiddenType>();
        for (var j = 0; j < config.hidden.Length; j++)
        {
            var hidd = config.hidden[j];
            var item = new HiddenType { count = hidd.count, list = new List<Point>() };
            for (var i = 0; i < hidd.list.Length; i++)
            {
                item.list.Add(new Point(hidd.list[i].from.x, hidd.list[i].from.y));
                item.list.Add(new Point(hidd.list[i].to.x, hidd.list[i].to.y));
            }
            item.type = hidd.type;
            hiddenList.Add(item);
        }
        return hiddenList;
    }

    /// <summary>
    /// Returns -1 when the conversion throws, since any exception is swallowed.
    /// </summary>
    public int getIntLevelName()
    {
        var id = -1;
        try
        {
            id = StringUtils.StringToInt(levelname);
        }
        catch (Exception)
        {
        }
        return id;
    }

    /// <summary>
    /// Layer data is indexed row y, then column x. A 0 id gives none. An id in both tables gets the
    /// obstacle path because that table is checked last. An id in neither gives an empty string.
    /// </summary>
    public string getPieceForLayer(int layer, int x, int y)
    {
        if (config.piece[layer].row[y].col[x] == 0) return "none";
        var prefabName = string.Empty;
        var id = config.piece[layer].row[y].col[x];
        if (TSingleton<TableDB>.Singleton.PieceTable.ContainsRow(id)) prefabName = TSingleton<TableDB>.Singleton.PieceTable[id].m_PiecePrefab;
        if (TSingleton<TableDB>.Singleton.ObstacleTable.ContainsRow(id)) prefabName = TSingleton<TableDB>.Singleton.ObstacleTable[id].m_ObstaclePath;
        return prefabName;
    }

    public int getPieceIDForLayer(int layer, int x, int y)
    {
        return config.piece[layer].row[y].col[x];
    }

    /// <summary>
    /// Returns the count of the first setting whose piece maps to the given prefab name, or 0 if
    /// none does.
    /// </summary>
    public int getPieceSettingByColor(string color)
    {
        for (var iPiece = 0; iPiece < config.piece_setting.Length; iPiece++)
        {
            var pieceColor = Common.getPiecePrefabNameByID(config.piece_setting[iPiece].piece);
            if (pieceColor == color)
                return config.piece_setting[iPiece].count;
        }
        return 0;
    }

    /// <summary>
    /// First matching setting wins; an id with no setting gives 0.
    /// </summary>
    public int getPieceSettingByID(int _id)
    {
        for (var i = 0; i < config.piece_setting.Length; i++)
            if (config.piece_setting[i].piece == _id) return config.piece_setting[i].count;
        return 0;
    }

    public List<PortalType> getPortal()
    {
        return portals;
    }

    public List<PortType> getPortType()
    {
        return ports;
    }

    public MatchGame.MapEditor.EditorModelLevel getRawConfig()
    {
        return config;
    }

    public int getRow()
    {
        return config.row;
    }

    public int getSavedStar()
    {
        return 0;
    }

    public int[] getStar()
    {
        return config.star;
    }

    /// <summary>
    /// A step count of 0 or below is treated as 99.
    /// </summary>
    public int getStep()
    {
        var step = config.step;
        if (step <= 0) step = 99;
        return step;
    }

    /// <summary>
    /// Boss levels return the config's own array. Other types get new copies, so callers can change
    /// counts without touching targets.
    /// </summary>
    public MatchGame.MapEditor.EditorModelPieceItem[] getTargetCopy()
    {
        if (_levelType == "boss")
            return config.target_boss.target;
        var array = new MatchGame.MapEditor.EditorModelPieceItem[targets.Count];
        for (var i = 0; i < targets.Count; i++)
        {
            array[i] = new MatchGame.MapEditor.EditorModelPieceItem(targets[i].pet_id, targets[i].piece,
                targets[i].count);
        }
        return array;
    }

    public int getReduceDifficult()
    {
        // -1 when there are no targets, otherwise 0.
        if (targets.Count == 0) return -1;
        return 0;
    }

    /// <summary>
    /// If every target is a basic colour, returns those target pieces. Otherwise, after 5 or more
    /// continuous passes, it returns empty when all basic-colour settings share one count. In any
    /// other case it returns the basic colours that have the largest setting count.
    /// </summary>
    public List<int> getReduceChioce2()
    {
        //重新配置关卡
        if (config.piece_setting.Length == 0) return new List<int>();
        if (getTargetCount() == 0) return new List<int>();
        var isAllColors = true;
        for (var i = 0; i < targets.Count; i++)
        {
            if (targets[i].piece > 6)
            {
                isAllColors = false;
            }
        }
        var result_colors = new List<int>();
        if (isAllColors) //目标全部为基本色
        {
            for (var i = 0; i < targets.Count; i++)
            {
                if (targets[i].piece <= 6)
                    result_colors.Add(targets[i].piece);
            }
        }
        else
        {
            //直接完成关卡5次以上,再次通关-则不提示减少转盘
            var sharedCount = -1;
            var allShared = true;
            // Settings red 10, blue 10, green 10 after five passes share one count, so nothing is
            // suggested.
            if (PlayerData.instance.ContinuousPassLevels >= 5)
            {
                for (var index = 0; index < config.piece_setting.Length; index++)
                {
                    if (config.piece_setting[index].piece <= 6)
                    {
                        if (sharedCount == -1)
                            sharedCount = config.piece_setting[index].count;
                        else
                        {
                            if (sharedCount != config.piece_setting[index].count)
                                allShared = false;
                        }
                    }
                }
                if (allShared) return new List<int>();
            }
            //其他情况
            int _max = 0;
            for (int i = 0; i < config.piece_setting.Length; i++)
            {
                if (config.piece_setting[i].piece <= 6)
                {
                    // 0 marks "not yet set". Settings red 10, blue 15, green 15, yellow 5 give 15.
                    if (_max == 0)
                        _max = config.piece_setting[i].count;
                    else
                        _max = _max > getPieceSettingByID(config.piece_setting[i].piece) ? _max : getPieceSettingByID(config.piece_setting[i].piece);
                }
            }
            if (_max > 0)
            {
                var randomColors = new List<int>();
                for (int i = 0; i < config.piece_setting.Length; i++)
                {
                    if (config.piece_setting[i].count == _max && config.piece_setting[i].piece <= 6)
                        randomColors.Add(config.piece_setting[i].piece);
                }
                // With more than two tied colours, the result is the first one plus one chosen by
                // ToolsFunctions.GetRandom(1, count). Two or fewer ties are returned as they are.
                if (randomColors.Count > 2)
                {
                    int random_first = 0;
                    int random_second = ToolsFunctions.GetRandom(1, randomColors.Count);
                    result_colors.Add(randomColors[random_first]);
                    result_colors.Add(randomColors[random_second]);
                }
                else
                {
                    result_colors = randomColors;
                }
            }
            else
            {
                return new List<int>();
            }
        }
        if (result_colors.Count > 0)
        {
            return result_colors;
        }

        return new List<int>();
    }

    /// <summary>
    /// Returns every basic colour whose setting count equals the value from getTargetSettingCount. Both
    /// branches pass the same flag, so all-basic goals use the smallest goal-colour count and mixed
    /// goals use the largest setting count.
    /// </summary>
    public List<int> getReduceChioce()
    {
        //重新配置关卡
        if (config.piece_setting.Length == 0) return new List<int>();
        if (getTargetCount() == 0) return new List<int>();
        var isAllColors = true;
        for (var i = 0; i < targets.Count; i++)
        {
            if (targets[i].piece > 6)
            {
                isAllColors = false;
            }
        }
        int settingCount;
        if (isAllColors) //目标全部为基本色
        {
            settingCount = getTargetSettingCount(isAllColors);
        }
        else
        {
            settingCount = getTargetSettingCount(isAllColors);
        }
        // A count of 0, for example when the goal colours have no settings, yields an empty list.
        if (settingCount > 0)
        {
            var result_colors = new List<int>();
            // Targets red and blue with settings red 12, blue 8, green 8 give a minimum of 8,
            // which returns blue and green.
            for (int i = 0; i < config.piece_setting.Length; i++)
            {
                if (config.piece_setting[i].count == settingCount && config.piece_setting[i].piece <= 6)
                {
                    result_colors.Add(config.piece_setting[i].piece);
                }
            }
            return result_colors;
        }
        else
        {
            return new List<int>();
        }
    }

    /// <summary>
    /// With _min set, scans the basic-colour targets for their smallest setting count; otherwise it
    /// scans all basic-colour settings for the largest. 0 doubles as "not yet set", so any step
    /// that yields 0 lets the next basic colour overwrite it.
    /// </summary>
    private int getTargetSettingCount(bool _min)
    {
        int count = 0;
        if (_min)
        {
            for (int i = 0; i < targets.Count; i++)
            {
                if (targets[i].piece <= 6)
                {
                    if (count == 0)
                        count = getPieceSettingByID(targets[i].piece);
                    else
                        count = count < getPieceSettingByID(targets[i].piece) ? count : getPieceSettingByID(targets[i].piece);
                }
            }
        }
        else
        {
            for (int i = 0; i < config.piece_setting.Length; i++)
            {
                if (config.piece_setting[i].piece <= 6)
                {
                    if (count == 0)
                        count = config.piece_setting[i].count;
                    else
                        count = count > getPieceSettingByID(config.piece_setting[i].piece) ? count : getPieceSettingByID(config.piece_setting[i].piece);
                }
            }
        }
        return count;
    }

    /// <summary>
    /// When the first target's count is 0, the number of target entries is returned. Otherwise only
    /// the first target's count is used: [red 20, blue 15] gives 20.
    /// </summary>
    public int getTargetCount()
    {
        if (targets.Count != 0 && targets[0].count == 0) return targets.Count;
        if (targets.Count != 0 && targets[0].count != 0) return targets[0].count;
        return 0;
    }

    public string getType()
    {
        return _levelType;
    }

    public int getWeeklyNextMap()
    {
        return config.weekly_next;
    }

    /// <summary>
    /// A missing weekly_params comes back as an empty array rather than null.
    /// </summary>
    public MatchGame.MapEditor.EditorWeeklyParams[] getWeeklyParams()
    {
        if (config.weekly_params != null)
            return config.weekly_params;
        return new MatchGame.MapEditor.EditorWeeklyParams[0];
    }

    public int getWeeklyType()
    {
        return config.weekly_type;
    }

    public int getDifficultType()
    {
        return 0;
    }


    /// <summary>
    /// Runs only for collect levels or configs with collect targets, and scans Global.GRID_WIDTH by
    /// GRID_HEIGHT cells on layer 1. Each collect cell raises the existing piece-201 target by one:
    /// with 3 collect entries and 2 such cells, 3 becomes 5. If no 201 target exists, a new one
    /// sized to target_collect is added per cell instead.
    /// </summary>
    private void initCollect()
    {
        if (_levelType != "collect" && (config.target_collect == null || config.target_collect.Length <= 0))
            return;
        MatchGame.MapEditor.EditorModelPieceItem goldTarget = null;
        for (var k = 0; k < targets.Count; k++)
        {
            if (targets[k].piece == 201)
                goldTarget = targets[k];
        }
        for (var m = 0; m < Global.GRID_WIDTH; m++)
        {
            for (var j = 0; j < Global.GRID_HEIGHT; j++)
            {
                if (getPieceForLayer(1, m, j) == "collect")
                {
                    if (goldTarget == null)
                        targets.Add(new MatchGame.MapEditor.EditorModelPieceItem(0, 201, config.target_collect.Length));
                    else
                        goldTarget.count++;
                }
            }
        }
    }

    public void initConveyor()
    {
        // Rebuilt from scratch, so calling it again does not duplicate conveyors; each conveyor
        // keeps its config point order.
        conveyors = new List<List<Point>>();
        for (var i = 0; i < config.conveyor.Length; i++)
        {
            var list = new List<Point>();
            for (var j = 0; j < config.conveyor[i].list.Length; j++)
            {
                var p = config.conveyor[i].list[j];
                list.Add(new Point(p.x, p.y));
            }
            conveyors.Add(list);
        }
    }

    /// <summary>
    /// Widens gridRang just enough to include (x, y).
    /// </summary>
    private void SetGridRange(int x, int y)
    {
        if (x < gridRang.minX) gridRang.minX = x;
        if (y < gridRang.minY) gridRang.minY = y;
        if (x > gridRang.maxX) gridRang.maxX = x;
        if (y > gridRang.maxY) gridRang.maxY = y;
    }

    public void initGridMap()
    {
        gridMap = new bool[getColumn(), getRow()];
        for (var i = 0; i < getColumn(); i++) //列
        {
            for (var j = 0; j < getRow(); j++) //行
            {
                // config.grid is read as a row-major string with one character per cell, where '1'
                // means playable. Cell (column i, row j) is at index j*column+i, so with 9
                // columns, (2, 1) is index 11.
                gridMap[i, j] = config.grid.ToString().ToCharArray()[j * getColumn() + i] == '1';
                if (gridMap[i, j]) SetGridRange(i, j);
            }
        }
    }

    /// <summary>
    /// Sums the counts of all hidden groups; two groups of 2 and 3 add one piece-191 target of 5. A
    /// positive total also switches the target type to HIDDEN, unless the level is WEEKLY.
    /// </summary>
    public void initHiddens()
    {
        hiddens = new List<HiddenType>();
        var totalCount = 0;
        for (var j = 0; j < config.hidden.Length; j++)
        {
            var hidd = config.hidden[j];
            var item = new HiddenType { count = hidd.count, list = new List<Point>() };
            for (var i = 0; i < hidd.list.Length; i++)
            {
                item.list.Add(new Point(hidd.list[i].from.x, hidd.list[i].from.y));
                item.list.Add(new Point(hidd.list[i].to.x, hidd.list[i].to.y));
            }
            hiddens.Add(item);
            totalCount += item.count;
        }
        if (totalCount > 0)
        {
            if (m_TargetType != TARGET_TYPE.WEEKLY)
            {
                m_TargetType = TARGET_TYPE.HIDDEN;
            }
            targets.Add(new MatchGame.MapEditor.EditorModelPieceItem(0, 191, totalCount));
        }
    }

    public void initPortals()
    {
        portals = new List<PortalType>();
        for (var i = 0; i < config.portal.Length; i++)
        {
            var portal = config.portal[i];
            var portal0 = new PortalType
            {
                portal_in = new Vector2(portal.in_x, portal.in_y),
                portal_out = new Vector2(portal.out_x, portal.out_y),
                isHidden = portal.isHidden
            };
            portals.Add(portal0);
        }
    }

    /// <summary>
    /// Position is built as (postion[1], postion[0]), so the second stored value becomes x. Piece
    /// ids and counts go into parallel lists, index for index.
    /// </summary>
    private void initPorts()
    {
        ports = new List<PortType>();
        for (var i = 0; i < config.portType.Length; i++)
        {
            var item = config.portType[i];
            var port = new PortType
            {
                position = new Vector2(item.postion[1], item.postion[0]),
                type = item.type,
                pieces = new List<int>(),
                counts = new List<int>()
            };
            if (item.pieces != null)
            {
                for (var j = 0; j < item.pieces.Length; j++)
                {
                    port.pieces.Add(item.pieces[j].piece);
                    port.counts.Add(item.pieces[j].count);
                }
            }
            ports.Add(port);
        }
    }

    /// <summary>
    /// Checks run in the order common, collect, boss, weekly, and each later match overrides the
    /// type. Collect and weekly clear the targets first, while boss keeps whatever common added.
    /// </summary>
    private void initTargets()
    {
        targets = new List<MatchGame.MapEditor.EditorModelPieceItem>();
        if (config.leveltype != null)
        {
            _levelType = config.leveltype;
        }
                
        if (_levelType == "common")
        {
            m_TargetType = TARGET_TYPE.COMMON;
            for (var k = 0; k < config.target_common.Length; k++)
            {
                var piece = config.target_common[k];
                targets.Add(new MatchGame.MapEditor.EditorModelPieceItem(piece.pet_id, piece.piece, piece.count));
            }
            if (targets.Count == 1 && targets[0].piece == 181)//cookieLevel
            {
                m_TargetType = TARGET_TYPE.COOKY;
            }
            if (targets.Count == 1 && targets[0].piece == 161)//StreamLevel
            {
                m_TargetType = TARGET_TYPE.STREAM;//=全棋盘大方块个数-目标水个数
                // The goal becomes valid cells minus the configured count: 60 cells with a count
                // of 20 gives 40.
                targets[0].count = getGridCount() - targets[0].count;
            }
        }
        if (_levelType == "collect" || (config.target_collect != null && config.target_collect.Length > 0))
        {
            _levelType = "collect";
            m_TargetType = TARGET_TYPE.COLLECT;
            targets.Clear();
            // One piece-201 target whose count is the number of collect entries.
            targets.Add(new MatchGame.MapEditor.EditorModelPieceItem(0, 201, config.target_collect.Length));
        }
        if (_levelType == "boss" || (config.target_boss != null && config.target_boss.target.Length > 0))
        {
            _levelType = "boss";
            m_TargetType = TARGET_TYPE.BOSS;
            _bossID = StringUtils.StringToInt(config.target_boss.boss);
            _BossHp = config.target_boss.hp;
        }
                
        if (_levelType == "weekly" || config.weekly_next != 0)
        {
            _levelType = "weekly";
            m_TargetType = TARGET_TYPE.WEEKLY;
            targets.Clear();
            // Weekly levels get a single piece-40 target whose count is weekly_type.
            targets.Add(new MatchGame.MapEditor.EditorModelPieceItem(0, 40, config.weekly_type));
        }
    }

    public bool isOpen()
    {
        return true;
    }

    /// <summary>
    /// Out-of-range coordinates return false instead of indexing past gridMap.
    /// </summary>
    public bool isValid(int x, int y)
    {
        if (x < 0 || x >= getColumn()) return false;
        if (y < 0 || y >= getRow()) return false;
        return gridMap[x, y];
    }

    /// <summary>
    /// When the named level is not found, it falls back to level_temp and logs a warning.
    /// </summary>
    public void loadJson(bool weeklyCache = false)
    {
        config = MatchGame.MapEditor.EditorFileManager.getLevelByName(levelname, weeklyCache);
        //测试用
        if (config == null)
        {
            config = MatchGame.MapEditor.EditorFileManager.getLevelByName("level_temp");
            ToolsFunctions.LogWarning("Load level Error! level name " + levelname);
        }
    }

    private void loadJsonFromStr(string jsonStr)
    {
        config = MatchGame.MapEditor.EditorFileManager.getLevelByStr(jsonStr);
    }

    /// <summary>
    /// Callers must pass in-range coordinates; unlike isValid, there is no bounds check here.
    /// </summary>
    public void setGridMap(int x, int y, bool enable)
    {
        gridMap[x, y] = enable;
    }
}
