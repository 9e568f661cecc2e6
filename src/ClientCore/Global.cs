/*
 * Shared constants for scene names, sentinel values, board dimensions, text separators and channel
 * ids, plus a reference screen size and one process-wide random generator.
 */
using System;
using UnityEngine;

namespace ClientCore
{
    public static class Global
    {
        public const int ANZHI_CHANNEL_ID = 500;

        public const int ANZHI_TEST_CHANNEL_ID = 501;

        public const string DECIMAL = ".";

        public const string EDIROT_LEVEL_NAME = "LevelEditor";

        public const string ENTER_STR = "\n";

        public const int FALSE = 0;

        /// <summary>
        /// GameRecord.SaveUser compares the active scene against this and MAIN_SCENE_NAME to decide
        /// whether user data may be saved.
        /// </summary>
        public const string GAME_SCENE_NAME = "GameScene";

        public const float INVALID_FLOAT = -1f;

        public const int INVALID_INT = -1;

        public const long INVALID_LONG = -1L;

        /// <summary>
        /// This and INVALID_ULONG are the largest values of their unsigned types, used as "no
        /// value" markers where -1 cannot be stored.
        /// </summary>
        public const uint INVALID_UINT = 0xffffffff;

        public const ulong INVALID_ULONG = 18446744073709551615;

        public const string LOGIN_SCENE_NAME = "LoginScene";

        public const string LOGIN_VERIFY_PKEY = "LOGIN_VERIFY_KEY_PLACEHOLDER";

        public const string MAIN_SCENE_NAME = "MainScene";

        public const int MAX_LEVEL_COUNT = 12;

        public const long OLD_USER_FLAG = 1234567L;

        public const string PIECE_PARENT = "board/pieces";

        public const string RECORD_SEPARATOR = "|";

        public const char TAB_CHAR = '\t';

        public const int TRUE = 1;

        public const int UC_CHANNEL_ID = 900;

        public const int GRID_WIDTH = 12;

        public const int GRID_HEIGHT = 9;
        
        public const int GRID_ITEM_COUNT = 65;

        public const float DEV_HEIGHT = 10.8f;
        public const float DEV_WIDTH = 19.2f;

        public readonly static Vector2 screenSize = new Vector2(640f, 1136f);
        /// <summary>
        /// A single shared System.Random; every caller draws from the same sequence.
        /// </summary>
        public readonly static System.Random Srand = new System.Random();
    }
}
