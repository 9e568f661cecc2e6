namespace ClientCore
{
    /// <summary>
    /// Effect kinds; each value is the m_ID of its PieceEffctTable row (Tables/PieceEffect.txt),
    /// which names the effect prefab. Some rows are reached by offset and so must be consecutive:
    /// YINSHANG_01 + hp (biscuit hits), FANTAI_4 + hp (platform hits), ITEM_MERGE_ANIMATION + item
    /// type. Rows 70 + hp are the cake hits (Cake.playCrushEffect reads them by number).
    /// </summary>
    public enum PIECE_EFFCT_TYPE
    {
        // Crush effects of normal and special pieces
        PUTONG_XIAO = 1,
        WUGE_YUANSU_XIAO_01 = 2,
        WUGE_YUANSU_XIAO_02 = 3,
        WUGE_YUANSU_XIAO_03 = 4,
        WUGE_YUANSU_XIAOSHI = 5,
        LIUGE_YUANSU_XIAO_1 = 6,
        LIUGE_YUANSU_XIAO_2 = 7,
        QUANPING_XIAO = 8,
        BAOZHA = 9,
        BAOZHA_55 = 10,
        HENGXIAO = 11,
        GAOJIEQIZI_2 = 12,
        STRIPED_COMBINE = 13,
        TESHU_QIZI_HECHENG = 14,
        ZHADANSHENGCHENG = 15,
        NENGLIANG_HUISHOU_HIT = 16,
        SHENGYU_BUSHU = 17,
        FINISH_LEVEL = 18,
        PIECE_MOVE_HELP = 19,
        YUANSU_COLLECT_FOLLOW = 20,

        // Board features
        TAP = 21,
        CHUANSONGMEN = 22,
        CHUANSONGMEN2 = 23,
        CHUANSONGDAI_ZHI = 24,
        CHUANSONGDAI_GUAI = 25,
        COLLECT_EFFECT = 26,
        STREAM_COLLECT = 27,
        STREAM_CREATE = 28,
        STREAM_FLY = 29,

        // Obstacles
        ICE_CRUSH = 30,
        ICE_HIT = 31,
        LOCK_DISAPPEAR = 32,
        BLOCK_CHESS = 33,
        JELLYMACHINE = 34,
        CHOCOLATE_BREATH = 35,
        CHOCOLATE_BREATH_0 = 36,
        CHOCOLATE_BREATH_1 = 37,
        CHOCOLATE_DESAPPEAR = 38,
        CHOCOLATE_SPLIT = 39,
        WHITECHOC_UPGRADE = 40,
        WHITECHOC_DOWNGRADE = 41,
        WHITECHOC_DISEAPPER = 42,
        WHITECHOC_SMOKE = 43,
        WHITECHOC_SPLIT = 44,
        COOM_BREATH = 45,
        COOM_IDLE = 46,
        COOM_JUMP = 47,
        COOM_DISAPPEAR = 48,
        BEES_HUXI = 49,
        BEES_BUDONG = 50,
        BEES_DOUDONG = 51,
        BEES_TIAODONG = 52,
        BEES_XIAOSHI = 53,
        BEES_FENLIE = 54,
        BEES_FENLIESHANG = 55,
        BEES_FENLIEXIA = 56,
        BEES_FENLIEZUO = 57,
        BEES_FENLIEYOU = 58,
        FLIPDOOR_SHAN = 59,
        HONRYPOT = 60,
        CUPCAKE_CRUSH = 61,
        FISH_TARGET = 62,
        FISH_HIT_COLOR = 63,
        FENPINGZI = 64,
        PIGMENT = 65,
        // Flying light ball that becomes a rainbow piece
        YUANSU_BIANGUANGQIU_CHANGE_FLY = 68,

        // Rows 70 to 79 are the cake hits, read by number.

        // Biscuit hits: YINSHANG_01 + hp
        YINSHANG_01 = 80,
        YINSHANG_02 = 81,
        YINSHANG_03 = 82,
        YINSHANG_04 = 83,
        YINSHANG_05 = 84,

        // Platform hits: FANTAI_4 + hp
        FANTAI_4 = 90,
        FANTAI_4_HP1 = 91,
        FANTAI_4_HP2 = 92,
        FANTAI_4_HP3 = 93,
        FANTAI_4_HP4 = 94,

        // Item merge animations: ITEM_MERGE_ANIMATION + item type
        ITEM_MERGE_ANIMATION = 100,
        ITEM_MERGE_ANIMATION_1 = 101,
        ITEM_MERGE_ANIMATION_2 = 102,
        ITEM_MERGE_ANIMATION_3 = 103,
        ITEM_MERGE_ANIMATION_4 = 104,
        ITEM_MERGE_ANIMATION_5 = 105,
        ITEM_HAMMER = 110,

        // Events
        NEWYEAR_BAOZHU_FLY = 120,
        NEWYEAR_BAOZHU_FIRE = 121,
        NEWYEAR_BAOZHU_PREFIRE = 122,
        XMAS_DEER_FIRE = 123,
        XMAS_DEER_FLASH = 124,
        XMAS_GIFT_CRUSH = 125,
        WEEKLY_FIREWORK_EXPLOSIVE = 126,
        WEEKLY_FIREWORK_EXPLOSIVE_SMOKE = 127,
        WEEKLY_ROCKET_CLOUD = 128,
        WEEKLY_ROCKET_COLLECT = 129,
        WEEKLY_ROCKET_FIRE = 130,
        TREE_FLASH = 131,
        TREE_SHAKE = 132,
        TREE_FLY = 133
    }
}
