/*
 * Static helpers shared by the board code. Name lists are copied from Constants once, when the
 * class is first used, and the isString and is* methods test membership in them. Board cells
 * convert to world positions through GetOffsetPosition, which shifts by the level's used grid
 * range, and direction strings map to grid steps and small shake offsets. ID lookups read the
 * piece and obstacle tables, and two LeanTween helpers run repeating scale and shake animations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ClientCore.MatchGame.Piece;

namespace ClientCore
{
    public static class Common
    {
        /// <summary>
        /// Built once by ToList, so later changes to the Constants arrays are not seen here.
        /// </summary>
        static List<string> fish_search_bottom_obstacle_list = Constants.fish_search_bottom_obstacle.ToList();
        static List<string> normal_colors_list = Constants.normal_colors_map.ToList();
        static List<string> obstacle_cross_cannot_hit_list = Constants.obstacle_cross_cannot_hit.ToList();
        static List<string> obstacle_hammer_cannot_hit_list = Constants.obstacle_hammer_cannot_hit.ToList();
        static List<string> obstacle_need_compute_list = Constants.obstacle_need_compute.ToList();
        static List<string> obstacle_pieces_hide_special_list = Constants.obstacle_pieces_hide_special.ToList();
        static List<string> obstacle_pieces_list = Constants.obstacle_pieces.ToList();
        static List<string> obstacle_pieces_need_underline_in_prepare_ui_list = Constants.obstacle_pieces_need_underline_in_prepare_ui.ToList();
        static List<string> obstacle_switch_cannot_hit_list = Constants.obstacle_switch_cannot_hit.ToList();
        static List<string> special_pieces_list = Constants.special_pieces.ToList();
        static List<string> special_bombs_list = Constants.special_bombs.ToList();
        static List<string> obstacle_target_list = Constants.obstacle_target_shrink.ToList();

        static List<string> no_sound_box_list = Constants.No_Sound_Box.ToList();
        static List<string> special_piece_name = Constants.special_piece_name.ToList();

        static List<string> obstacle_moveable = Constants.obstacle_moveable.ToList();
        static List<string> obstacle_nochange = Constants.obstacle_nochange.ToList();

        static List<string> piece_CanhoneyPot = Constants.piece_CanhoneyPot.ToList();

        /// <summary>
        /// The primary direction is horizontal when x differs, otherwise vertical, and a vertical
        /// part is appended when y also differs: (0,0) to (1,1) gives right,up, (0,0) to (0,-1)
        /// gives down, and equal points give an empty string.
        /// </summary>
        public static string getEventDirection(Vector2 from, Vector2 to)
        {
            string dir1 = string.Empty;
            if (from.x > to.x)
            {
                dir1 = "left";
            }
            else if (from.x < to.x)
            {
                dir1 = "right";
            }
            else if (from.y > to.y)
            {
                dir1 = "down";
            }
            else if (from.y < to.y)
            {
                dir1 = "up";
            }
            if (dir1 != "down" && from.y > to.y)
            {
                return (dir1 + ",down");
            }
            if (dir1 != "up" && from.y < to.y)
            {
                return (dir1 + ",up");
            }
            if (dir1 != "left" && from.x > to.x)
            {
                return (dir1 + ",left");
            }
            if (dir1 != "right" && from.x < to.x)
            {
                dir1 += ",right";
            }
            return dir1;
        }

        /// <summary>
        /// Searches the piece table before the obstacle table, and returns -1 after logging when
        /// neither holds the ID.
        /// </summary>
        public static int getFoodAwardItemIDByID(int id)
        {
            if (TSingleton<TableDB>.Singleton.PieceTable.ContainsRow(id))
            {
                return TSingleton<TableDB>.Singleton.PieceTable[id].m_FoodAwardItemID;
            }
            if (TSingleton<TableDB>.Singleton.ObstacleTable.ContainsRow(id))
            {
                return TSingleton<TableDB>.Singleton.ObstacleTable[id].m_FoodAwardItemID;
            }
            object[] args = new object[] { "getPieceNoShadowNameByID error pieceID:", id };
            ToolsFunctions.LogError(StringUtils.LinkText(args));
            return -1;
        }

        /// <summary>
        /// Same result as getPiecePosition: the shifted grid offset scaled by Constants.gap, plus
        /// Constants.boardOffset, at z 0.
        /// </summary>
        public static Vector3 getGridPosition(int x, int y)
        {
            Vector3 pos = GetOffsetPosition(x, y);

            return new Vector3(pos.x * Constants.gap, pos.y * Constants.gap, 0) + Constants.boardOffset;
        }

        public static Vector3 getPiecePosition(int x, int y)
        {
            Vector3 pos = GetOffsetPosition(x, y);
            return new Vector3(pos.x * Constants.gap, pos.y * Constants.gap, 0) + Constants.boardOffset;
        }

        /// <summary>
        /// type is 1-based, so type 1 gives normal_colors[0]; getPieceTypeByColor is the inverse
        /// for normal colors.
        /// </summary>
        public static string getPieceColorByType(int type)
        {
            return Constants.normal_colors[type - 1];
        }

        /// <summary>
        /// The obstacle table is read second, so its name wins when an ID is in both tables, and an
        /// unknown ID yields an empty string.
        /// </summary>
        public static string getPieceNameByID(int id)
        {
            string pieceName = string.Empty;
            if (TSingleton<TableDB>.Singleton.PieceTable.ContainsRow(id))
            {
                pieceName = TSingleton<TableDB>.Singleton.PieceTable[id].m_PieceName;
            }
            if (TSingleton<TableDB>.Singleton.ObstacleTable.ContainsRow(id))
            {
                pieceName = TSingleton<TableDB>.Singleton.ObstacleTable[id].m_ObstacleName;
            }
            return pieceName;
        }

        /// <summary>
        /// Same precedence as getPieceNameByID, returning the piece prefab or the obstacle path.
        /// </summary>
        public static string getPiecePrefabNameByID(int id)
        {
            string pieceName = string.Empty;
            if (TSingleton<TableDB>.Singleton.PieceTable.ContainsRow(id))
            {
                pieceName = TSingleton<TableDB>.Singleton.PieceTable[id].m_PiecePrefab;
            }
            if (TSingleton<TableDB>.Singleton.ObstacleTable.ContainsRow(id))
            {
                pieceName = TSingleton<TableDB>.Singleton.ObstacleTable[id].m_ObstaclePath;
            }
            return pieceName;
        }   

        /// <summary>
        /// Normal colors map to 1-based indices. Any other name not containing digitalBomb maps to
        /// its special_pieces index + 10, so a name in neither list gives 9, and a digitalBomb name
        /// outside the normal colors gives 0.
        /// </summary>
        public static int getPieceTypeByColor(string color)
        {
            if (!normal_colors_list.Contains(color) && !color.Contains("digitalBomb"))
            {
                return special_pieces_list.IndexOf(color) + 10;
            }
            return normal_colors_list.IndexOf(color) + 1;
        }

        #region private Functions

        /// <summary>
        /// Shifts cell coordinates by the level's grid range, halving with integer division for x
        /// and float division plus 0.5 for y; e.g. minX 2, maxX 11 gives offsetX 2, so x 3 becomes
        /// 2, and minY 0, maxY 7 gives offsetY -1, so y 4 becomes 5.
        /// </summary>
        private static Vector3 GetOffsetPosition(int x, int y)
        {
            Level level = GridManager.instance.level;
            GridRange range = level.gridRang;

            int offsetY = range.minY - (8 - range.maxY);
            int offsetX = range.minX - (11 - range.maxX);
            return new Vector3(x - offsetX / 2, y - offsetY / 2f + 0.5f);
        }
        #endregion

        /// <summary>
        /// Entry portals sit half a gap plus 0.06 below the cell at z 0.1, and exits the same
        /// distance above at z -1.1.
        /// </summary>
        public static Vector3 getPortalPosition(Vector2 pos, bool isEntry)
        {
            return new Vector3(0, isEntry ? -Constants.gap / 2f - 0.06f : Constants.gap / 2f + 0.06f, isEntry ? 0.1f : -1.1f) + getGridPosition((int)pos.x, (int)pos.y);

        }

        /// <summary>
        /// up is +y and down is -y; any other string returns the same cell.
        /// </summary>
        public static Point getPosByDirection(int x, int y, string direction)
        {
            if(direction=="left")
            {
                return new Point(x - 1, y);
            }
            if(direction=="right")
            {
                return new Point(x + 1, y);
            }
            if(direction=="up")
            {
                return new Point(x, y + 1);
            }
            if (direction == "down")
            {
                return new Point(x, y - 1);
            }

            return new Point(x, y);
        }

        /// <summary>
        /// Nudges the position by Constants.gap divided by 10 toward the named direction; unknown
        /// strings leave it unchanged.
        /// </summary>
        public static Vector3 getShockedPositionByDirection(Vector3 original, string direction)
        {
            int length = 10;
            if (direction == "left")
            {
                original.x += -Constants.gap / length;
            }
            if (direction == "right")
            {
                original.x += Constants.gap / length;
            }
            if (direction == "up")
            {
                original.y += Constants.gap / length;
            }
            if (direction == "down")
            {
                original.y += -Constants.gap / length;
            }
            return original;
        }

        public static bool isStringAColor(string color)
        {
            return normal_colors_list.Contains(color);
        }

        public static bool isStringAFishSearchBottomObstacle(string name)
        {
            return fish_search_bottom_obstacle_list.Contains(name);
        }

        public static bool isStringAObstacle(string color)
        {
            return obstacle_pieces_list.Contains(color);
        }

        public static bool isStringAObstacleCrossCannotHit(string name)
        {
            return obstacle_cross_cannot_hit_list.Contains(name);
        }

        public static bool isStringAObstacleHammerCannotHit(string name)
        {
            return obstacle_hammer_cannot_hit_list.Contains(name);
        }

        public static bool isStringAObstacleNeedCompute(string color)
        {
            return obstacle_need_compute_list.Contains(color);
        }

        public static bool isStringAObstaclePiecesHideSpecial(string name)
        {
            return obstacle_pieces_hide_special_list.Contains(name);
        }

        public static bool isStringAObstaclePiecesNeedUnderlineInPrepareUI(string name)
        {
            return obstacle_pieces_need_underline_in_prepare_ui_list.Contains(name);
        }

        public static bool isStringAObstacleSwitchCannotHit(string name)
        {
            return obstacle_switch_cannot_hit_list.Contains(name);
        }

        public static bool isStringASpecial(string color)
        {
            return special_pieces_list.Contains(color);
        }

        public static bool isStringBombs(string color)
        {
            return special_bombs_list.Contains(color);
        }

        //目标形态
        public static bool isStringObstacleTarget(string color)
        {
            return obstacle_target_list.Contains(color);
        }

        /// <summary>
        /// Exact float comparison of both components, with no tolerance.
        /// </summary>
        public static bool isVector2Same(Vector2 v1, Vector2 v2)
        {
            return (v1.x == v2.x && v1.y == v2.y);
        }

        public static bool isStringNoSound(string name)
        {
            return no_sound_box_list.Contains(name);
        }

        public static bool isSpecialName(string name)
        {
            return special_piece_name.Contains(name);
        }
        public static bool isObstacleMoveable(string name)
        {
            return obstacle_moveable.Contains(name);
        }

        public static bool isObstacleNoChange(string name)
        {
            return obstacle_nochange.Contains(name);
        }

        public static bool isPiece_CanhoneyPot(string name)
        {
            return piece_CanhoneyPot.Contains(name);
        }

        /// <summary>
        /// Tweens to scale on even counters and back to (1,1,1) on odd ones, so counter 0 grows and
        /// counter 1 restores; each completion calls again with counter + 1 until it reaches
        /// stop_counter. Nothing starts while obj is already tweening or when its name is a special
        /// name.
        /// </summary>
        public static void scaleGameObjectMoveHelper(GameObject obj, Vector3 scale, float time, int counter = 0, int stop_counter = 65535)
        {
            if (!LeanTween.isTweening(obj) && !isSpecialName(obj.name))
            {
                LeanTween.scale(obj, counter % 2 != 0 ? new Vector3(1, 1, 1) : scale, time).setOnComplete(delegate()
                {
                    if (++counter < stop_counter)
                    {
                        scaleGameObjectMoveHelper(obj, scale, time, counter, stop_counter);
                    }
                });
            }
        }

        /// <summary>
        /// Each swing moves obj to originPos shifted by distence on x. While repeat is above 0, a
        /// moveZ to the object's current z lasting time + offset acts as a timer whose completion
        /// starts the next swing with the sign flipped and repeat lowered by one.
        /// </summary>
        public static void shakeGameObject(GameObject obj, Vector3 originPos, float distence, float time, int repeat)
        {
            if (obj != null)
            {
                float offset = 0;
                // The random start delay, 0.02 times GetRandom(1, 10), applies only when obj sits
                // exactly at originPos, so a swing starting from a shifted position gets none.
                if (obj.transform.position == originPos)
                {
                    offset = ToolsFunctions.GetRandom(1, 10) * 0.02f;
                }

                LeanTween.move(obj, originPos + new Vector3(distence, 0), time).setDelay(offset);
                if (repeat > 0)
                {
                    LeanTween.moveZ(obj, obj.transform.position.z, time + offset).setOnComplete(
                        delegate()
                        {
                            shakeGameObject(obj, originPos, -distence, time, --repeat);
                        });
                }
                else
                {
                    // After the last swing the object returns to originPos.
                    LeanTween.move(obj, originPos, time).setDelay(time + offset);
                }
            }
        }
    }
}
