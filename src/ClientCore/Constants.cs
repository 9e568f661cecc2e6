using UnityEngine;

namespace ClientCore
{
    /// <summary>
    /// Board names, geometry, drop tuning, scores and event settings shared by the match engine and
    /// the windows. Common copies the name lists once, when it loads.
    /// </summary>
    public static class Constants
    {
        // Normal piece colours: type n (PieceTable row n) is entry n - 1.
        public static readonly string[] normal_colors = { "red", "yellow", "blue", "green", "purple", "orange" };
        public static readonly string[] normal_colors_map = { "red", "yellow", "blue", "green", "purple", "orange" };
        // Suffixes of the coloured effect prefabs (E_putongxiao_1_red, E_hengxiao_red...), same order.
        public static readonly string[] normal_colors_in_effects = { "red", "yellow", "blue", "green", "purple", "orange" };

        // Special colours: entry i is PieceTable row i + 10 (rainbow 10, striped bombs 11 to 14 by
        // size), then the names that special pieces report.
        public static readonly string[] special_pieces = { "rainbow", "Little", "Small", "Middle", "Large", "bomb", "striped", "coloring", "fish", "wrapped" };
        public static readonly string[] special_bombs = { "bomb", "striped", "coloring", "fish", "wrapped" };
        // Objects the move hint must not scale.
        public static readonly string[] special_piece_name = { "rainbow" };
        // Specials handed out for the moves left when a level is won.
        public static readonly string[] bonus_special_pieces = { "Little", "Small", "Middle" };

        public static readonly string[] obstacle_pieces = { "bear", "bees", "biscuits", "blackchoc", "whitechoc", "cake", "chess", "yun", "collect", "coom", "cupcake", "jellymachine", "lock", "palette", "popsicle", "shield", "strawberry", "stream", "tree", "ice", "flipdoor", "honeyPot", "jam" };
        public static readonly string[] obstacle_cross_cannot_hit = { "collect" };
        public static readonly string[] obstacle_hammer_cannot_hit = { "collect", "bomb" };
        // Obstacles whose cell still takes part in matching: a lock keeps the colour beneath it.
        public static readonly string[] obstacle_need_compute = { "lock" };
        // Top covers that switch off the effect of the special beneath them.
        public static readonly string[] obstacle_pieces_hide_special = { "coom" };
        public static readonly string[] obstacle_pieces_need_underline_in_prepare_ui = { "ice", "popsicle", "stream" };
        public static readonly string[] obstacle_switch_cannot_hit = { "lock", "shield", "chess", "cake", "cupcake", "blackchoc", "whitechoc", "jellymachine", "bear", "strawberry", "tree", "yun", "coom", "bees", "honeyPot", "biscuits" };
        // Goal icons drawn at 70% in the goal bar.
        public static readonly string[] obstacle_target_shrink = { "ice", "popsicle", "biscuits", "blackchoc", "whitechoc", "cake", "cupcake", "chess", "shield", "lock", "coom", "bees", "jellymachine", "strawberry", "tree", "yun", "honeyPot", "bear" };
        public static readonly string[] obstacle_moveable = { "collect" };
        // Pieces that refuse a swap.
        public static readonly string[] obstacle_nochange = { "lock", "shield", "chess", "cake", "cupcake", "blackchoc", "whitechoc", "jellymachine", "strawberry", "tree", "yun", "coom", "bees", "honeyPot", "biscuits" };
        public static readonly string[] fish_search_bottom_obstacle = { "ice", "popsicle" };
        public static readonly string[] piece_CanhoneyPot = { "normal" };
        // Windows that open without the click sound.
        public static readonly string[] No_Sound_Box = { "Loading", "MainPanel", "GamePanel", "BeginGame", "NewbieGuide", "HoldBar", "BlackBar", "TiShiFanKui", "ComeUPName", "Drama", "DialogBox" };

        // Board geometry: cell (x, y) of a 12 x 9 board sits at gap * offset position + boardOffset,
        // the full board centred on the origin.
        public static float gap = 0.8f;
        public static float gapoffest = 1f;
        public static Vector3 boardOffset = new Vector3(-4.4f, -3.6f, 0f);
        // Up, right, down, left.
        public static readonly Point[] direction_offset = { new Point(0, 1), new Point(1, 0), new Point(0, -1), new Point(-1, 0) };
        // The three cells below a cell that it may drop into: straight down first, then the two
        // diagonals.
        public static readonly int[] gridBottomBlankOffset = { 0, -1, 1 };

        // Drop: 1 moves each piece by a fixed speed, 2 accelerates it every update up to the maximum.
        public static int pieceDropType = 2;
        public static float pieceDropTime = 0.15f;
        public static float pieceDropSpeed = 0.01f;
        public static float pieceDropAccelerate = 0.0063f;
        public static float pieceDropSpeedMax = 0.2f;
        // Turns a speed per update into world units per second.
        public static float DROP_SPEED_MODIFIER = 60f;
        public static float pieceDisappearTime = 0.25f;
        public static float specialPieceDisappearTime = 0.35f;
        public static float conveyorMoveTime = 0.3f;

        // Scores.
        public static int score_normal_piece = 20;
        public static int score_special_striped = 120;
        public static int score_special_bomb = 200;
        public static int score_special_coloring = 200;
        public static int score_collect_drop_out = 10000;
        public static int score_bear_per_piece = 1000;
        public static int score_bonus_step = 3000;
        public static int score_obstacle_per_hp = 20;
        // Indexed by hp - 1.
        public static readonly int[] score_obstacle = { 1000, 2000, 3000, 4000, 5000, 6000, 7000, 8000, 9000, 10000 };

        // Events.
        public static int FoodOpenLevel = 10;
        public static int FoodIntervalLevel = 5;
        public static int JuiceOpenLevel = 15;
        // Chance that the juice event opens again, by whole days since the last one (3 for 3 or more).
        public static readonly float[] juice_open_rate = { 0f, 0f, 0.5f, 1f };
        public static int juice_collect_count = 100;

        public static bool IsEditorMode = false;
        // The store sent with every server request.
        public static string PLATFORM_SHOTCUT = "gp";
    }
}
