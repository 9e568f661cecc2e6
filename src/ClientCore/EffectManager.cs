/*
 * Plays visual effects for board pieces, items and events as static helpers that start an effect
 * and then let it run on its own. Most play methods look up a prefab name in the piece-effect
 * table by an enum row id, spawn it through playEffectByName, and then schedule its return to the
 * effect pool. The schedule is a LeanTween tween, a LeanTween delayed call or a FrameScheduler
 * job, and the caller's callback runs near that point. Many methods tween z to 0 only so that the
 * tween's completion fires the cleanup. Methods that return the GameObject without scheduling a
 * despawn leave it spawned for the caller to manage. Two static dictionaries, filled by
 * switchEffect and read by checkEffectNameNeedChange, let some effect types cycle through
 * alternative prefab names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ClientCore
{
    /// <summary>
    /// All members are static, so the per-type variant state in the two dictionaries is shared by
    /// every caller for as long as the class is loaded.
    /// </summary>
    public class EffectManager
    {
        /// <summary>
        /// Alternative prefab names per effect type, made by splitting the table's
        /// m_PieceEffectHolders column on commas. An entry is added only together with the matching
        /// m_effectIndexs entry, inside switchEffect.
        /// </summary>
        static Dictionary<PIECE_EFFCT_TYPE, string[]> m_effectHolders = new Dictionary<PIECE_EFFCT_TYPE, string[]>();
        /// <summary>
        /// Cursor per effect type into m_effectHolders, ranging from 0 up to the holder array's
        /// length. 0 means use the table's own name, and a value k above 0 means use holder k - 1.
        /// </summary>
        static Dictionary<PIECE_EFFCT_TYPE, int> m_effectIndexs = new Dictionary<PIECE_EFFCT_TYPE, int>();

        /**
        @brief 判断当前效果是否特殊效果 如果是，根据轮询的特效不同随时切换
        @param PIECE_EFFCT_TYPE 当前想要显示的特效类型
        @return 返回切换的特殊特效
        */
        public static string checkEffectNameNeedChange(PIECE_EFFCT_TYPE type)
        {
            // Starts from the table name, so a type never passed to switchEffect, or whose cursor
            // has wrapped back to 0, plays its default prefab.
            string name = getFileNameFromPieceEffctTable(type);

            // Checking only the index dictionary is enough because switchEffect adds the holder
            // array in the same step. Example: holders "a,b" with the cursor cycled 0, 1, 2, 0 by
            // switchEffect gives table name, a, b, then table name again.
            if (m_effectIndexs.ContainsKey(type) && m_effectIndexs[type] > 0)
            {
                name = m_effectHolders[type][m_effectIndexs[type] - 1];
            }
            return name;
        }

        /**
		@brief 回池
		*/
        public static void Dispawn(string name, GameObject perfab)
        {
            // Returns the object to the pool under the EFFECT category, the same call the play
            // methods below use for their cleanup.
            PrefabPoolManager.Singleton.DespawnObject(perfab, PREFAB_TYPE.EFFECT);
        }

        public static string getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE number)
        {
            // A missing row is logged with its numeric id, and the method returns an empty name
            // instead of throwing, so callers carry on with that name.
            if (!TableDB.Singleton.PieceEffctTable.ContainsRow((int)number))
            {
                object[] args = { "Init Scene Error! PieceEffctTable id error! PieceEffctTable id is[", (int)number, "]" };
                ToolsFunctions.LogError(StringUtils.LinkText(args));
                return string.Empty;
            }

            // Row ids are the enum's integer values. Enum arithmetic done by callers, such as
            // YINSHANG_01 + hp, therefore selects rows by adding to that number.
            return TableDB.Singleton.PieceEffctTable[(int)number].m_PieceEffectName;
        }

        public static GameObject initEffectByName(string name)
        {
            // Both playEffectByName overloads treat a null result from this spawn as possible and
            // substitute the "empty" prefab.
            return PrefabPoolManager.Singleton.SpawnObject(name, PREFAB_TYPE.EFFECT);
        }

        /**
        @brief 播放饼干消除
        @param Vector3 播放效果在场景中的坐标
        @param 丢任意值进去以回调，播放结束回调
        */
        public static void playBiscuitCrushEffect(Vector3 position, int hp, System.Action action)
        {
            // The row id is YINSHANG_01 offset by hp. For example, hp 2 selects row
            // (int)YINSHANG_01 + 2, so every hp value used needs its own table row.
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.YINSHANG_01 + hp);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            SoundManager.instance.PlayAudio(24);

            // Tweening z to 0 over 0.7 s is the timer for this effect. On completion the effect is
            // pooled first and the caller's action runs after, so the action must not use the
            // effect.
            LeanTween.moveZ(effct, 0, 0.7f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
            //这个写死了
        }

        public static GameObject playBombEndEffect(Vector3 position)
        {
            // No despawn is scheduled here, so the returned object stays spawned until the caller
            // pools it.
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WUGE_YUANSU_XIAO_03);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            return effct;
        }

        public static void playEndEffect(Vector3 position, string name, System.Action action)
        {
            // The name comes straight from the caller, with no table lookup.
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // Two independent timers: the callback fires at 0.5 s while the effect keeps playing,
            // and the object is pooled only at 1 s.
            LeanTween.delayedCall(0.5f, () =>
            {
                action();
            });

            LeanTween.delayedCall(1f, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
            //这个写死了
        }

        /**
		@brief 播放飞行效果
		@param Vector3 起始点
		@param Vector3 结束点
		@param string 播放效果名
		*/
        public static void gameOverFlyingEffect(Vector3 from, Vector3 to, string name, object arg, System.Action<object> action)
        {
            GameObject effct = playEffectByName(name, from, new Vector3(0, 0, 0), "board");

            // TrailRenderer.Clear drops trail points left from wherever a pooled instance was last
            // used, so no streak is drawn from that old spot to from.
            foreach (TrailRenderer tr in effct.GetComponentsInChildren<TrailRenderer>())
            {
                tr.Clear();
            }

            SoundManager.instance.PlayAudio(8);


            // Despite its name this is the tween duration in seconds: distance divided by 25. A 5
            // unit flight lasts 0.2 s, so longer flights take longer, while the speed stays the
            // same.
            float speed = Vector3.Distance(from, to) / 25;
            LTDescr tween = LeanTween.move(effct, to, speed);
            // arg is stored on the tween and handed back as obj in the completion callback, so
            // callers can pass their own state through without a closure.
            tween.setOnCompleteParam(arg);
            tween.setOnComplete((obj) =>
            {
                // The callback runs first. The effect stays visible and is deactivated and pooled
                // only when FrameScheduler runs the job added with a count of 25.
                action?.Invoke(obj);
                FrameScheduler.Instance().add(25, () =>
                {
                    effct.SetActive(false);

                    PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                });
            });
        }

        /**
		@brief 播放飞行效果
		@param Vector3 起始点
		@param Vector3 结束点
		@param string 播放效果名
		*/
        public static void playFlyingEffect(Vector3 from, Vector3 to, string name, object arg, System.Action<object> action)
        {
            GameObject effct = playEffectByName(name, from, new Vector3(0, 0, 0), "board");

            TSingleton<AudioMain>.Singleton.eventInit(14);

            // Control points sit one gapoffest below the start row when flying up or level, and
            // one gapoffest above it when flying down (from.y > to.y), which bends the path into
            // an arc. Example: from (0,2), to (3,0) with gapoffest 1 gives control points (3,3,0)
            // and (0,3,0).
            Vector3 blockPos1 = new Vector3(to.x, from.y - Constants.gapoffest, 0);
            Vector3 blockPos2 = new Vector3(from.x, from.y - Constants.gapoffest, 0);
            if (from.y > to.y)
            {
                blockPos1 = new Vector3(to.x, from.y + Constants.gapoffest, 0);
                blockPos2 = new Vector3(from.x, from.y + Constants.gapoffest, 0);
            }

            // For a purely vertical flight both control x values would equal from.x and the path
            // would be straight. One control x is therefore moved one gap to either side of
            // from.x, chosen at random, to give it a bend.
            if (from.x == to.x)
            {
                blockPos1.x = from.x + (ToolsFunctions.GetRandom(0, 2) != 0 ? -Constants.gapoffest : Constants.gapoffest);
            }

            // Both control points have z 0 whatever the z of from and to.
            Vector3[] path = { from, blockPos1, blockPos2, to };
            LTBezierPath tweenPath = new LTBezierPath(path);
            // Duration is distance divided by 12 seconds. Each unit therefore takes longer than in
            // gameOverFlyingEffect, which divides by 25.
            float speed = Vector3.Distance(from, to) / 12;
            // The tween follows tweenPath.pts, the curve LTBezierPath builds from the four points
            // above.
            LTDescr tween = LeanTween.move(effct, tweenPath.pts, speed);
            tween.setOnCompleteParam(arg);
            tween.setOnComplete((obj) =>
            {
                // As in gameOverFlyingEffect, action receives arg back first, and deactivation and
                // pooling follow through FrameScheduler with a count of 25.
                action?.Invoke(obj);
                FrameScheduler.Instance().add(25, () =>
                {
                    effct.SetActive(false);

                    PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                });
            });
        }

        /**
        @brief 播放金币出现特效
        @param Vector3 金币坐标
        @param Action 播放结束回调
        */
        public static void playGoldShowEffect(Vector3 position, System.Action action)
        {
            // The 0.6 s z tween is the timer, and the effect is pooled before action runs.
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.ZHADANSHENGCHENG);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            LeanTween.moveZ(effct, 0f, 0.6f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /**
        @brief 播放金币飞到能量罐子的效果
        @param Vector3 起始点
        @param Vector3 结束点
        @param Action 播放结束回调
        */
        public static void playGoldFlyingEffect(Vector3 from, Vector3 to, System.Action action)
        {
            // The prefab name is given directly instead of being looked up in the table, so
            // PieceEffctTable entries do not change which prefab this method spawns.
            GameObject effct = playEffectByName("E_Gold_Fly", from, new Vector3(0, 0, 0), "board");

            // The path from GetPieceFlyPath swings out to the right of both end points. Duration
            // is distance divided by 10 seconds.
            LTBezierPath path = GetPieceFlyPath(from, to);
            float speed = Vector3.Distance(from, to) / 10;
            LeanTween.move(effct, path.pts, speed).setOnComplete(() =>
            {
                action();
                effct.SetActive(false);
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                playGoldEdnEffect(to, () => { });
            });
        }

        /**
        @brief 播放蜂蜜罐子出现金币的效果
        @param Vector3 坐标
        @param Action 播放结束回调
        */
        public static void playGoldEdnEffect(Vector3 position, System.Action action)
        {
            // Same pattern as the other timed effects: a 0.6 s z tween, then pooling, then action.
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.NENGLIANG_HUISHOU_HIT);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            LeanTween.moveZ(effct, 0f, 0.6f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /**
        @brief 获取金币飞行的路径
        @param Vector3 起始点
        @param Vector3 结束点
        */
        private static LTBezierPath GetPieceFlyPath(Vector3 curPos, Vector3 targetPos)
        {
            // Control x is 1.5 gaps to the right of the rightmost end. p2's y is the target's y,
            // capped at 8 gaps above the start. Example: cur (0,0), target (2,10) with gap 1 gives
            // maxX 3.5 and minY min(10, 8) = 8.
            float maxX = Mathf.Max(curPos.x, targetPos.x) + 1.5f * Constants.gapoffest;
            float minY = Mathf.Min(targetPos.y, curPos.y + 8 * Constants.gapoffest);

            // Both control points use z -1 while the end points keep their own z. Continuing the
            // example, p1 is (3.5,1,-1) and p2 is (3.5,8,-1), and p2 comes before p1 in the array.
            Vector3 p1 = new Vector3(maxX, curPos.y + Constants.gapoffest, -1f);
            Vector3 p2 = new Vector3(maxX, minY, -1f);

            Vector3[] path = { curPos, p2, p1, targetPos };
            return new LTBezierPath(path);
        }

        /**
        @brief 播放炸弹的飞行效果
        @param Vector3 起始点
        @param Vector3 结束点
        @param Action 播放结束回调
        @param bool 判断是否炸弹进攻
        */
        public static void playBombFlyingEffect(Vector3 from, Vector3 to, System.Action action, bool isColoring)
        {
            // isColoring selects the LIUGE_YUANSU_XIAO_2 row, otherwise the WUGE_YUANSU_XIAO_02
            // row.
            string name = isColoring ? getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.LIUGE_YUANSU_XIAO_2) :
                                       getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WUGE_YUANSU_XIAO_02);

            GameObject effct = playEffectByName(name, from, new Vector3(0, 0, 0), "board");

            // Clears trail points kept from the pooled instance's previous use before the flight
            // starts.
            foreach (TrailRenderer tr in effct.GetComponentsInChildren<TrailRenderer>())
            {
                tr.Clear();
            }

            SoundManager.instance.PlayAudio(25);

            // Duration in seconds is distance divided by 12.
            float speed = Vector3.Distance(from, to) / 12;
            // The effect is hidden right after spawning and shown again by FrameScheduler's
            // count-1 job. The move tween starts at once, so the effect becomes visible only when
            // that job has run, already under way.
            effct.SetActive(false);
            FrameScheduler.Instance().add(1, () =>
            {
                effct.SetActive(true);
            });
            // easeInQuad starts slowly and speeds up toward to. action runs on arrival, and
            // pooling waits for the count-25 job.
            LeanTween.move(effct, to, speed).setOnComplete(() =>
            {
                action();
                FrameScheduler.Instance().add(25, () =>
                    {
                        effct.SetActive(false);

                        PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                    });
            }).setEase(LeanTweenType.easeInQuad);
        }

        /**
        @brief 播放炸弹的起始效果
        @param Vector3 播放效果在场景中的坐标
        @param float 播放效果时间
        @param Action 播放结束回调
        @param bool 判断是否炸弹进攻
        */
        public static void playBombStartEffect(Vector3 position, float time, System.Action action, bool isColoring)
        {
            // Same isColoring choice as playBombFlyingEffect, using the _1 and _01 rows.
            string name = isColoring ? getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.LIUGE_YUANSU_XIAO_1) :
                                       getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WUGE_YUANSU_XIAO_01);

            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // The target z is position.z, the z the effect was just placed at, so the tween works
            // only as a timer of time seconds. The effect is pooled before action runs.
            LeanTween.moveZ(effct, position.z, time).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
            //这个写死了
        }

        /**
        @brief 播放炸弹的消失效果
        @param Vector3 播放效果在场景中的坐标
        @param Action 播放结束回调
        */
        public static void playBombDisppearEffect(Vector3 position, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WUGE_YUANSU_XIAOSHI);
            // Spawns under the "board" object, which must exist in the scene, as for all methods
            // passing "board".
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // 0.6 s timer, then pool, then action.
            LeanTween.moveZ(effct, 0, 0.6f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        public static void playBossHurtEffect(Vector3 position)
        {
        }


        /**
        @brief 播放jelly机消除
        @param Vector3 播放效果在场景中的坐标
        @param Action 播放结束回调
        */
        public static void playJellyMachineEffect(Vector3 position, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.JELLYMACHINE);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // The jelly machine effect also uses a 0.6 s timer, pools the effect and then calls
            // action.
            LeanTween.moveZ(effct, 0, 0.6f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }


        /**
        @brief 播放巧克力棋子消除
        @param Vector3 播放效果在场景中的坐标
        @param Action 播放结束回调
        */
        public static void playChessCrushEffect(Vector3 position, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BLOCK_CHESS);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // 0.6 s timer, then pool, then action, as in the methods above.
            LeanTween.moveZ(effct, 0, 0.6f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /*
		@brief 播放巧克力块始出现
		*/
        public static GameObject playChocolateBreathEffect(Vector3 position, System.Action action)
        {
            // No timer is set here. The returned effect stays spawned until the caller pools it.
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CHOCOLATE_BREATH);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            return effct;
        }

        /*
        @brief 播放巧克力块消除
        */
        public static void playChocolateDisappearEffect(Vector3 position, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CHOCOLATE_DESAPPEAR);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            SoundManager.instance.PlayAudio(37);

            // A 0.42 s timer, shorter than most. The effect is pooled and then action runs, after
            // sound 37 has been started on spawn.
            LeanTween.moveZ(effct, 0, 0.42f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /*
        @brief 播放巧克力块裂开
        */
        public static void playChocolateSplitEffect(Vector3 position, Vector3 retate, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CHOCOLATE_SPLIT);
            // retate is applied with Transform.Rotate after spawning, which sets the direction of
            // the split.
            GameObject effct = playEffectByName(name, position, retate, "board");

            LeanTween.moveZ(effct, 0, 0.45f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }


        /*
        @brief 播放蜜蜂收集效果
        */
        public static GameObject playCollectEffect(Vector2 position, GameObject piece)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.COLLECT_EFFECT);
            // The effect is parented to piece with world position not kept, so zero position and
            // rotation put it at piece's local origin, and it then follows piece.
            return playEffectByName(name, Vector3.zero, Vector3.zero, piece);
        }

        /**
        @brief 播放上升传送带的效果
        */
        public static GameObject playConveyorEffect(bool isStraight, Vector3 position)
        {
            // isStraight picks the CHUANSONGDAI_ZHI row, otherwise the CHUANSONGDAI_GUAI row. The
            // effect is returned with no timer.
            string name = isStraight ? getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CHUANSONGDAI_ZHI) :
                                       getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CHUANSONGDAI_GUAI);
            return playEffectByName(name, position, Vector3.zero, "board");

        }

        /**
        @brief 播放松鼠头待机呼吸效果，在播放完后执行回调action
        */
        public static GameObject playCoomBreathEffect(GameObject piece, Vector3 position, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.COOM_BREATH);
            // With the GameObject overload, position is applied as a local offset under piece
            // rather than as a world point.
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), piece);
            // Here action runs before the effect is pooled, the reverse of most methods. The
            // returned reference points to an object that goes back to the pool after 1 s.
            LeanTween.moveZ(effct, 0, 1f).setOnComplete(() =>
            {
                action();
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
            return effct;
        }

        /**
        @brief 播放蜜蜂待机呼吸效果，在播放完后执行回调action
        */
        public static GameObject playBeesBreathEffect(GameObject piece, Vector3 position, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BEES_HUXI);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), piece);
            // Same order as playCoomBreathEffect: action first, then pooling after 1 s, even
            // though the reference was returned to the caller.
            LeanTween.moveZ(effct, 0, 1f).setOnComplete(() =>
            {
                action();
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
            return effct;
        }

        /**
        @brief 播放松鼠头消失效果
        @param 播放效果位置position
        @action 播放完后的回调
        */
        public static void playCoomDisappearEffect(Vector3 position, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.COOM_DISAPPEAR);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            SoundManager.instance.PlayAudio(39);
            // 1 s timer that starts alongside sound 39, then pool, then action.
            LeanTween.moveZ(effct, 0, 1f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /**
        @brief 播放蜜蜂消失效果
        @param 播放效果位置position
        @action 播放完后的回调
        */
        public static void playBeesDisappearEffect(Vector3 position, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BEES_XIAOSHI);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            // 1 s timer, then pool, then action.
            LeanTween.moveZ(effct, 0, 1f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /**
        @brief 播放蜜蜂抖动效果
        @param position 抖动元素的位置
        @param rotate 抖动方向
        @param action 效果播放完后的回调
        */
        public static GameObject playBeesShakeEffect(Vector3 position, Vector3 rotate, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BEES_DOUDONG);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            // The 1 s tween only calls action. This method never pools the effect, so the returned
            // object stays spawned until the caller releases it.
            LeanTween.moveZ(effct, 0, 1f).setOnComplete(() =>
            {
                action();
            });
            return effct;
        }

        /**
        @brief 播放蜜蜂分裂效果
        @param position 显示位置
        @param retate 旋转的方向
        @param action 回调
        */
        public static void playBeesSplitEffect(Vector3 position, Vector3 retate, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BEES_FENLIE);
            // retate sets the split direction through Transform.Rotate. A 0.45 s timer is followed
            // by pooling and then action.
            GameObject effct = playEffectByName(name, position, retate, "board");

            LeanTween.moveZ(effct, 0, 0.45f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /**
         @brief 播放蜜蜂分裂效果
         @param position 显示位置
         @param retate 旋转的方向
         @param action 回调
         */
        public static void playBeesFenlieEffect(Vector3 position, Vector3 retate, System.Action action, PIECE_EFFCT_TYPE type)
        {
            // The effect type comes from the caller instead of a fixed row, followed by a 1 s
            // timer, pooling and then action.
            string name = getFileNameFromPieceEffctTable(type);
            GameObject effct = playEffectByName(name, position, retate, "board");
            LeanTween.moveZ(effct, 0, 1f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /**
        @brief 播放翻转门闪光效果
        @param position 显示位置
        @param ratate 旋转的方向
        @param action 回调
        */
        public static void playFlipDoorEffect(Vector3 position, Vector3 ratate, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.FLIPDOOR_SHAN);
            // ratate orients the flash. A 0.65 s timer is followed by pooling and then action.
            GameObject effct = playEffectByName(name, position, ratate, "board");

            LeanTween.moveZ(effct, 0, 0.65f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /**
        @brief 播放松鼠头待机效果
        @param position 播放的位置
        */
        public static GameObject playCoomIdleEffect(Vector3 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.COOM_IDLE);
            // Idle effects are returned without any timer and stay spawned for as long as the
            // caller keeps them.
            return playEffectByName(name, position, Vector3.zero, "board");
        }

        /**
        @brief 播放蜜蜂待机效果
        @param position 播放的位置
        */
        public static GameObject playBeesIdleEffect(Vector3 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BEES_BUDONG);
            // Same as playCoomIdleEffect but using the BEES_BUDONG row.
            return playEffectByName(name, position, Vector3.zero, "board");
        }

        /**
        @brief 播放松鼠头跳动效果
        @param from 起始点
        @param to 结束点
        @param action 回调
        */
        public static void playCoomJumpEffect(Vector3 from, Vector3 to, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.COOM_JUMP);
            GameObject effct = playEffectByName(name, from, Vector3.zero, "board");

            // A 0.3 s straight move from from to to. The effect is pooled on arrival and action
            // runs after.
            LeanTween.move(effct, to, 0.3f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /**
        @brief 播放蜜蜂跳动效果
        @param from 起始点
        @param to 结束点
        @param action 回调
        */
        public static void playBeesJumpEffect(Vector3 from, Vector3 to, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BEES_TIAODONG);
            GameObject effct = playEffectByName(name, from, Vector3.zero, "board");

            // Same 0.3 s move as playCoomJumpEffect, using the BEES_TIAODONG row.
            LeanTween.move(effct, to, 0.3f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /**
		@brief 新生成，帧动画缩放生成。相对于品到冰面不用
		*/
        public static void playCreateSpecialEffect(Vector3 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.TESHU_QIZI_HECHENG);
            // Spawned turned 90 degrees about z and pooled when FrameScheduler runs the count-60
            // job. There is no callback.
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 90), "board");
            FrameScheduler.Instance().add(60, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });

            SoundManager.instance.PlayAudio(14);
        }

        /**
        @brief 播放蜂蜜罐子对象消除
        @param Vector3 播放效果在场景中的坐标
        @param Action 播放结束回调
        */
        public static void playHoneyPotEffect(Vector3 position, int hp, System.Action action)
        {
            // hp is appended as text to the table name, so hp 3 gives the table name followed by
            // "3". Each hp value needs a prefab with that exact name.
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.HONRYPOT) + hp;
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // action may be null here. The effect is removed with GameObject.Destroy rather than
            // returned to the pool.
            LeanTween.moveZ(effct, 0, 0.5f).setOnComplete(() =>
            {
                if (action != null)
                {
                    action();
                }
                GameObject.Destroy(effct);
            });
        }

        /**
        @brief 播放松果啪啪消除
        @param Vector3 播放效果在场景中的坐标
        @param Action 播放结束回调
        */
        public static void playCupcakeCrushEffect(Vector3 position, int hp, System.Action action)
        {
            // For hp 0 or below nothing plays and action is never called, so a caller waiting on
            // the callback gets no signal in that case.
            if (hp > 0)
            {
                SoundManager.instance.PlayAudio(40);
                // As in playHoneyPotEffect, hp is appended to the table name as text.
                string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CUPCAKE_CRUSH) + hp;
                GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
                // Two concurrent z tweens on the same object act as two timers: action at 0.5 s
                // and Destroy at 1 s.
                LeanTween.moveZ(effct, 0, 0.5f).setOnComplete(() =>
                {
                    if (action != null)
                    {
                        action();
                    }
                });

                LeanTween.moveZ(effct, 0, 1f).setOnComplete(() =>
                {
                    GameObject.Destroy(effct);
                });

            }
        }

        /**
        @brief 播放两个炸弹交换
        @param Vector3 播放效果在场景中的坐标
        @param Action 播放结束回调
        */
        public static void playDoubleBombEffect(Vector3 position, System.Action action)
        {
            // Sound 45 starts before the effect is spawned.
            SoundManager.instance.PlayAudio(45);

            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.QUANPING_XIAO);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // action, if not null, fires at 1 s while the effect keeps playing. Pooling waits for
            // the second tween at 2.5 s.
            LeanTween.moveZ(effct, 0, 1f).setOnComplete(() =>
            {
                if (action != null)
                {
                    action();
                }
            });
            //这个写死了

            LeanTween.moveZ(effct, 0, 2.5f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
        }


        /**
        @brief 播放两个炸弹交换
   	    @param Vector3 播放效果在场景中的坐标
    */
        public static void playDoubleWrappedEffect(Vector3 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BAOZHA_55);
            TSingleton<AudioMain>.Singleton.eventInit(195);
            // Spawned 0.1 below the given z, with audio event 195 started just before.
            GameObject effct = playEffectByName(name, position + new Vector3(0, 0, -0.1f), new Vector3(0, 0, 0), "board");


            // 1 s timer, then pool. There is no callback.
            LeanTween.moveZ(effct, 0, 1f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
        }

        /*
        @brief 播放特效通过名字
        @param string 播放效果名字
        @param Vector3 播放位置
        @param Vector3 播放旋转角度
        @param string 播放节点名字
        */
        public static GameObject playEffectByName(string name, Vector3 position, Vector3 rotation, string parent)
        {
            // Spawns a pooled effect, places and rotates it, and parents it under the scene object
            // found by name. All play methods that pass "board" come through here.
            GameObject effct = initEffectByName(name);
            // A null spawn is replaced with the "empty" prefab, so callers still get an object to
            // position, tween and pool.
            if (effct == null)
            {
                effct = initEffectByName("empty");
            }
            // The world position is set before parenting. SetParent's default keeps world
            // position, so the effect stays where it was placed.
            effct.transform.position = position;
            // Transform.Rotate adds the Euler angles to the object's current rotation in local
            // space rather than replacing it.
            effct.transform.Rotate(rotation);
            // GameObject.Find searches the scene by name on every call, and the named object has
            // to exist for the parent's transform to be read.
            effct.transform.SetParent(GameObject.Find(parent).transform);
            return effct;
        }

        /*
        @brief 播放特效通过名字
        @param string 播放效果名字
        @param Vector3 播放位置
        @param Vector3 播放旋转角度
        @param GameObject 播放节点
        */
        public static GameObject playEffectByName(string name, Vector3 position, Vector3 rotation, GameObject parent)
        {
            // Same spawn and fallback as the string overload, but the parent is passed directly.
            GameObject effct = initEffectByName(name);
            if (effct == null)
            {
                effct = initEffectByName("empty");
            }
            effct.transform.position = position;
            effct.transform.Rotate(rotation);
            // worldPositionStays false keeps the local values, so the position and rotation given
            // here become relative to parent. Example: (0,0,0.1) places the effect 0.1 along the
            // parent's local z from its origin.
            effct.transform.SetParent(parent.transform, false);
            return effct;
        }

        /**
         @brief 完成关卡播放的效果
         @param Vector2 碎片出现的位置 View里面的世界坐标
         */
        public static void playFinishLevelEffect(Vector2 position)
        {
            // The Vector2 position widens to a Vector3 with z 0.
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.FINISH_LEVEL);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // Pooled after a fixed 3 s delayed call, with no callback.
            LeanTween.delayedCall(3f, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
        }

        /*
		@brief 播放达到目标方块消除
		*/
        public static GameObject playFishTargetEffect(Vector2 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.FISH_TARGET);
            // Returned with no timer, so the caller pools it.
            return playEffectByName(name, position, new Vector3(0, 0, 0), "board");
        }

        /**
        @brief 播放冰被打碎时效果
        */
        public static void playIceCrushEffect(Vector2 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.ICE_CRUSH);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            SoundManager.instance.PlayAudio(23);
            // 0.6 s delayed call, then pool, started along with sound 23.
            LeanTween.delayedCall(0.6f, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
        }

        /**
        @brief 播放冰被破坏一层时效果
        */
        public static void playIceHitEffect(Vector2 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.ICE_HIT);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // Same 0.6 s delayed pooling as playIceCrushEffect, without sound.
            LeanTween.delayedCall(0.6f, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
        }

        /*
        @brief 播放道具合成
        @param Vector2 棋盘位置
        @param int 相应类型
        */
        public static GameObject playItemExchangeEffect(Vector2 position, int type)
        {
            // type offsets the enum. For example, type 2 selects row (int)ITEM_MERGE_ANIMATION +
            // 2.
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.ITEM_MERGE_ANIMATION + type);
            return playEffectByName(name, position, new Vector3(0, 0, 0), "board");
        }

        /*
        @brief 播放锤子敲碎的效果
        @param 锤子落下的位置
        @param 回调action
        */
        public static void playItemHammerEffect(Vector3 position, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.ITEM_HAMMER);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");


            // 0.8 s timer, then pool, then action.
            LeanTween.moveZ(effct, 0, 0.8f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /*
        @brief 播放锁消失的效果
        @param position 锁消失的位置 View里面世界坐标
        @param action 播放完后的回调
        */
        public static void playLockDisappearEffect(Vector3 position, System.Action action)
        {
            // Sound 9 starts before the effect is spawned. A 0.61 s timer follows, then pool, then
            // action.
            SoundManager.instance.PlayAudio(9);
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.LOCK_DISAPPEAR);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            LeanTween.moveZ(effct, 0, 0.61f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /*
        @brief 播放普通消除效果
        @param pieceType 棋子类型
        @param position 播放的位置
        */
        public static void playNormalCrushEffect(int pieceType, Vector3 position)
        {
            // Only piece types 1 to 6 play, and any other value does nothing. Types 1 to 6 map to
            // indexes 0 to 5 of Constants.normal_colors_in_effects.
            if (pieceType >= 1 && pieceType <= 6)
            {
                string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.PUTONG_XIAO);
                name = checkEffectNameNeedChange(PIECE_EFFCT_TYPE.PUTONG_XIAO);
                // The played name joins the fixed prefix with the colour entry for pieceType - 1.
                // For example, pieceType 1 uses entry 0.
                name = "E_putongxiao_1_" + Constants.normal_colors_in_effects[pieceType - 1];
                GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
                // Pooled when FrameScheduler runs the count-48 job. There is no callback.
                FrameScheduler.Instance().add(48, () =>
                {
                    PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                });
            }
        }

        /*
        @brief 播放普通的爆炸消除效果
        @param pieceType 棋子类型
        @param position 播放的位置
        */
        public static void playNormalBaoZhaEffect(int pieceType, Vector3 position)
        {
            if (pieceType >= 1 && pieceType <= 6)
            {
                string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.PUTONG_XIAO);
                name = checkEffectNameNeedChange(PIECE_EFFCT_TYPE.PUTONG_XIAO);
                // Same as playNormalCrushEffect but with the _2_ prefix. It is pooled on the same
                // count-48 job.
                name = "E_putongxiao_2_" + Constants.normal_colors_in_effects[pieceType - 1];
                GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
                FrameScheduler.Instance().add(48, () =>
                {
                    PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                });
            }
        }

        /*
        @brief 播放普通消除收集是跟随播放的效果
        @param 跟随对象GameObject
        */
        public static GameObject playPieceCollectFollowEffect(GameObject parent)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.YUANSU_COLLECT_FOLLOW);
            // Spawned 0.1 along the parent's local z, so it follows the parent. It is returned
            // without a timer.
            return playEffectByName(name, new Vector3(0, 0, 0.1f), Vector3.zero, parent);
        }

        /*
        @brief 播放引导球变成爆炸的效果
        @param position 播放的位置
        */
        public static GameObject playPieceLightBallFlyEffect(Vector3 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.YUANSU_BIANGUANGQIU_CHANGE_FLY);
            // Returned with no timer, so the caller pools it.
            return playEffectByName(name, position, new Vector3(0, 0, 0), "board");
        }

        /*
        @brief 播放移动棋子教程的效果
        @param position 播放的位置
        @param piece 棋子对象
        */
        public static GameObject playPieceMoveHelpEffect(Vector2 position, GameObject piece)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.PIECE_MOVE_HELP);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            // The prefab must contain a child named blue0_1, and piece must have a SpriteRenderer.
            // The child's sprite is replaced with the piece's current sprite.
            SpriteRenderer spr = effct.transform.Find("blue0_1").GetComponent<SpriteRenderer>();
            spr.sprite = piece.GetComponent<SpriteRenderer>().sprite;
            return effct;
        }


        /**
		@brief 播放传送门的效果
		@param position 播放的位置
		@param entry 播放传送门的入口还是出口
		*/
        public static GameObject playPortalEffect(Vector3 position, bool entry)
        {
            // entry selects the CHUANSONGMEN2 row, otherwise the CHUANSONGMEN row. The effect is
            // returned without a timer.
            string name = entry ? getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CHUANSONGMEN2) :
                getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.CHUANSONGMEN);
            return playEffectByName(name, position, new Vector3(0, 0, 0), "board");
        }

        /**
        @brief 播放蒸汽收集效果
        @param position 播放的位置 World坐标
        @param action 播放完的回调
        */
        public static void playSteamCollectEffect(Vector3 position, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.STREAM_COLLECT);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            TSingleton<AudioMain>.Singleton.eventInit(256);

            // A fixed 1.9 s delayed call pools the effect and then runs action.
            LeanTween.delayedCall(1.9f, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /**
		@brief 步数增加的动画
		@param cur 动画开始的位置 World坐标
		@param tar 动画最后的位置 World坐标
		@param time 动画的周期长
		@param action 动画播放完的回调
		*/
        public static void playStepBonusEffect(Vector3 cur, Vector3 tar, float time, System.Action action)
        {
            TSingleton<AudioMain>.Singleton.eventInit(56);

            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.SHENGYU_BUSHU);
            GameObject effct = playEffectByName(name, cur, new Vector3(0, 0, 0), "board");
            // Hidden until FrameScheduler's count-1 job runs. The move tween toward tar starts
            // immediately, so the effect first shows already in flight.
            effct.SetActive(false);
            FrameScheduler.Instance().add(1, () =>
            {
                effct.SetActive(true);
            });
            LeanTween.move(effct, tar, time).setOnComplete(() =>
            {
                // After the flight of the given time, the effect waits 7 frames, is pooled, and
                // only then is action called.
                FrameScheduler.Instance().add(7, () =>
                {
                    PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                    action();
                });
            });
        }

        /**
        @brief 播放草莓破碎的效果
        @param position 播放的位置
        @param action 播放完的回调
        */
        public static void playStrawberryCrushEffect(Vector3 position, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.FENPINGZI);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");


            // 0.8 s timer, then pool, then action.
            LeanTween.moveZ(effct, 0, 0.8f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /**
		@brief 播放草莓破碎飞行的效果
		@param from 播放的起始位置 View坐标
		@param to 播放的最终位置 View坐标
		@param action 播放完的回调
		*/
        public static void playStrawberryFlyEffect(Vector3 from, Vector3 to, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.PIGMENT);
            GameObject effct = playEffectByName(name, from, new Vector3(0, 0, 0), "board");


            // easeInOutQuad starts and ends slowly over a fixed 0.8 s, whatever the distance. The
            // effect is pooled on arrival and action runs after.
            LeanTween.move(effct, to, 0.8f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /**
        @brief 播放蒸汽诞生效果
        @param position 播放的位置 View坐标
        */
        public static GameObject playStreamCreateEffect(Vector3 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.STREAM_CREATE);
            // Both stream effects here are returned with no timer.
            return playEffectByName(name, position, new Vector3(0, 0, 0), "board");
        }

        /**
		@brief 播放蒸汽飞行效果
		@param position 播放的位置 View坐标
		*/
        public static GameObject playStreamFlyEffect(Vector3 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.STREAM_FLY);
            return playEffectByName(name, position, new Vector3(0, 0, 0), "board");
        }

        /*
        @brief 播放横向条纹消除效果
        @param position 播放的位置 View坐标
        @param vertical 是否垂直
        */
        public static void playStripedEffect(Vector3 position, bool vertical, int type = 1)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.HENGXIAO);
            // The final name is the current HENGXIAO variant from checkEffectNameNeedChange, plus
            // "_" and the colour entry for type - 1. type must run from 1 up to the colour array's
            // length, and the default 1 uses entry 0.
            name = checkEffectNameNeedChange(PIECE_EFFCT_TYPE.HENGXIAO) + "_" + Constants.normal_colors_in_effects[type - 1];
            GameObject effct = null;
            // Horizontal stripes use the same prefab turned 90 degrees about z, and vertical
            // stripes keep it unrotated.
            if (!vertical)
            {
                effct = playEffectByName(name, position, new Vector3(0, 0, 90), "board");
            }
            else
            {
                effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            }
            // Pooled when FrameScheduler runs the count-60 job. There is no callback.
            FrameScheduler.Instance().add(60, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });

            TSingleton<AudioMain>.Singleton.eventInit(10);
        }

        /**
        @brief 播放树发光效果
        @param position 播放的位置 View坐标
        @param parent 需要播放的节点
        */
        public static GameObject playTreeFlashEffect(Vector3 position, GameObject parent)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.TREE_FLASH);
            // Parented under parent, with position as a local offset. It is returned without a
            // timer.
            return playEffectByName(name, position, new Vector3(0, 0, 0), parent);
        }

        /**
        @brief 播放树的抖动效果
        @param position 播放的位置 View坐标
        */
        public static void playTreeShakeEffect(Vector3 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.TREE_SHAKE);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // An eased 1 s z tween is the timer, then the effect is pooled with no callback.
            LeanTween.moveZ(effct, 0, 1f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
        }

        /**
		@brief 播放果子飞出的效果
		@param position 播放的位置 View坐标
		*/
        public static void playTreeFlyEffect(Vector3 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.TREE_FLY);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            SoundManager.instance.PlayAudio(38);
            // Same eased 1 s timer as playTreeShakeEffect, started along with sound 38.
            LeanTween.moveZ(effct, 0, 1f).setEase(LeanTweenType.easeInOutQuad).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
        }

        /**
        @brief 播放两个条纹相交的消除效果
        @param position 播放的位置 View坐标
        */
        public static void playTwoStripedEffect(Vector3 position)
        {
            TSingleton<AudioMain>.Singleton.eventInit(16);
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.STRIPED_COMBINE);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            // A 3 s timer, longer than most, then pool. There is no callback.
            LeanTween.moveZ(effct, 0, 3f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
        }

        /**
        @brief 播放每周赛炸弹的炸弹的效果
        @param position 播放的位置 view坐标
        */
        public static void playWeeklyFireworkExplosiveEffect(Vector2 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WEEKLY_FIREWORK_EXPLOSIVE);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            // Scaled to 0.6 on x and y.
            effct.transform.localScale = new Vector3(0.6f, 0.6f, 1f);

            // The smoke is placed one Constants.gap above position. Vector2 addition drops z, so
            // it lands at z 0.
            GameObject smoke = playEffectByName(getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WEEKLY_FIREWORK_EXPLOSIVE_SMOKE), position + new Vector2(0, Constants.gap), new Vector3(0, 0, 0), "board");
            // The smoke is hidden until the 0.3 s delayed call. Both objects are pooled together
            // at 1 s, so the smoke is visible for about 0.7 s.
            smoke.SetActive(false);

            LeanTween.delayedCall(0.3f, () =>
            {
                smoke.SetActive(true);
            });

            LeanTween.delayedCall(1f, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                PrefabPoolManager.Singleton.DespawnObject(smoke, PREFAB_TYPE.EFFECT);
            });
        }

        /**
        @brief 播放每周赛火箭破掉时的效果
        @param position 播放的位置 view坐标
        @param action 播放完后的回调
        */
        public static void playWeeklyRocketCloudEffect(Vector2 position, Sprite sprite, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WEEKLY_ROCKET_CLOUD);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // The child path E_huojianyun/yun_02 must exist in the prefab and carry a
            // SpriteRenderer, whose sprite is replaced with the given one.
            effct.transform.Find("E_huojianyun/yun_02").GetComponent<SpriteRenderer>().sprite = sprite;

            // 0.6 s delayed call, then pool, then action.
            LeanTween.delayedCall(0.6f, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /**
    @brief 播放每周赛火箭收集的效果
    @param position 播放的位置 view坐标
    */
        public static void playWeeklyRocketCollectEffect(Vector2 position, bool isFive)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WEEKLY_ROCKET_COLLECT);
            // When isFive is false, "_1" is appended to the table name to pick the other prefab.
            if (!isFive)
            {
                name += "_1";
            }
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // Pooled after 1 s, with no callback.
            LeanTween.delayedCall(1f, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
        }

        /**
        @brief 播放每周赛火箭向下飞的效果
        @param position 播放的位置 view坐标
        @param parent 需要播放的节点
        */
        public static GameObject playWeeklyRocketFireEffect(Vector2 position, GameObject parent)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WEEKLY_ROCKET_FIRE);
            // Parented under parent, with position as a local offset. It is returned without a
            // timer.
            return playEffectByName(name, position, new Vector3(0, 0, 0), parent);
        }

        /*
        @brief 播放白色棋子出现时的光效
        @param position 播放的位置
        @param hp 棋子的级别 0普通白巧克力  1高级白巧克力
        @param action 效果播放完后的回到
        */
        public static GameObject playWhitechocBreathEffect(Vector3 position, int hp, System.Action action)
        {
            // hp 1 picks CHOCOLATE_BREATH_1. Any other hp, including values above 1, picks
            // CHOCOLATE_BREATH_0. The effect is returned without a timer.
            string name = getFileNameFromPieceEffctTable(hp == 1 ? PIECE_EFFCT_TYPE.CHOCOLATE_BREATH_1 : PIECE_EFFCT_TYPE.CHOCOLATE_BREATH_0);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            return effct;
        }

        /*
        @brief 播放白色棋子强化的效果
        @param position 播放的位置
        @param upgrade 是否是升级
        @param action 效果播放停止后调用的回调
        */
        public static void playWhitechocChangeEffect(Vector3 position, bool upgrade, System.Action action)
        {
            // upgrade picks the WHITECHOC_UPGRADE row, otherwise the WHITECHOC_DOWNGRADE row.
            string name = getFileNameFromPieceEffctTable(upgrade ? PIECE_EFFCT_TYPE.WHITECHOC_UPGRADE : PIECE_EFFCT_TYPE.WHITECHOC_DOWNGRADE);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            // A fixed 0.67 s delayed call pools the effect and then runs action.
            LeanTween.delayedCall(0.67f, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /*
        @brief 播放白色棋子消失的效果
        @param position 播放的位置
        @param action 播放效果结束后的回调
        */
        public static void playWhitechocDisappearEffect(Vector3 position, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WHITECHOC_DISEAPPER);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            // 0.42 s timer, then pool, then action.
            LeanTween.moveZ(effct, 0, 0.42f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /*
        @brief 演示白巧克力冒烟的效果
        @param position 播放的位置
        */
        public static void playWhitechocSmokeEffect(Vector3 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WHITECHOC_SMOKE);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            // Pooled after 0.67 s, with no callback.
            LeanTween.delayedCall(0.67f, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
        }

        /*
        @brief 播放白巧克力分裂的效果
        @param position 播放的位置
        @param retate 分裂的方向角度
        @param action 播放效果完的回调
        */
        public static void playWhitechocSplitEffect(Vector3 position, Vector3 retate, System.Action action)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.WHITECHOC_SPLIT);
            // retate orients the split. A 0.45 s timer follows, then pool, then action.
            GameObject effct = playEffectByName(name, position, retate, "board");

            LeanTween.moveZ(effct, 0, 0.45f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
        }

        /**
		@brief 播放平台消除
		*/
        public static GameObject playWifiCrushEffect(Vector3 position, int hp, System.Action action)
        {
            // FANTAI_4 offset by hp selects the row, so hp 1 gives row (int)FANTAI_4 + 1.
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.FANTAI_4 + hp);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");
            SoundManager.instance.PlayAudio(35);

            // hp 0 uses a 0.18 s timer and any other hp uses 0.52 s. The effect is pooled before
            // action, and the returned reference is in the pool by then.
            LeanTween.moveZ(effct, 0, hp == 0 ? 0.18f : 0.52f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
                action();
            });
            return effct;
        }

        /**
        @brief 播放爆炸消除效果
        @param position 播放的位置 View坐标
        */
        public static void playWrappedEffect(Vector3 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.BAOZHA);
            TSingleton<AudioMain>.Singleton.eventInit(13);
            // The name is replaced with the current BAOZHA variant, so successive
            // switchEffect(BAOZHA) calls change which prefab plays here.
            name = checkEffectNameNeedChange(PIECE_EFFCT_TYPE.BAOZHA);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");


            // 1 s timer, then pool. There is no callback.
            LeanTween.moveZ(effct, 0, 1f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
        }

        /*
        @brief 播放Xshape消除效果
        @param position 播放的位置
        @param vertical 是否垂直方向上的
        */
        public static void playXshapeEffect(Vector3 position, bool vertical)
        {
            string name = vertical ? getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.GAOJIEQIZI_2) :
                                     getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.GAOJIEQIZI_2);
            GameObject effct = null;
            // Horizontal uses 45 degrees about z and vertical uses 135 degrees.
            if (!vertical)
            {
                effct = playEffectByName(name, position, new Vector3(0, 0, 45), "board");
            }
            else
            {
                effct = playEffectByName(name, position, new Vector3(0, 0, 135), "board");
            }

            // 1 s timer, then pool. Audio event 10 is started after the tween is set up.
            LeanTween.moveZ(effct, 0, 1f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
            TSingleton<AudioMain>.Singleton.eventInit(10);
        }

        /**
		@brief 播放Ski炸弹飞舞的效果
		@param position 播放的位置
		*/
        public static GameObject playZsBaozhFlyEffect(Vector3 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.NEWYEAR_BAOZHU_FLY);
            // Returned with no timer, so the caller pools it.
            return playEffectByName(name, position, new Vector3(0, 0, 0), "board");
        }

        /**
        @brief 播放Ski炸弹起火的效果
        @param position 播放的位置
        */
        public static void playZsBaozhuFireEffect(Vector3 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.NEWYEAR_BAOZHU_FIRE);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // Pooled after 0.6 s, with no callback.
            LeanTween.delayedCall(0.6f, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
        }

        /**
        @brief 播放Ski炸弹冒火的效果
        @param position 播放的位置
        @param parent 需要播放效果的节点
        */
        public static GameObject playZsBaozhuPrefireEffect(Vector3 position, GameObject parent)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.NEWYEAR_BAOZHU_PREFIRE);
            // Parented under parent, with position as a local offset. It is returned without a
            // timer.
            return playEffectByName(name, position, new Vector3(0, 0, 0), parent);
        }

        /**
		@brief 播放驯鹿开火的效果
		@param position 播放的位置 view坐标
		@param destination 开火的目标位置
		*/
        public static void playZsDeerFireEffect(Vector3 position, Vector3 destination)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.XMAS_DEER_FIRE);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // Moves to destination over a fixed 0.66 s and is pooled on arrival. There is no
            // callback.
            LeanTween.move(effct, destination, 0.66f).setOnComplete(() =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
        }

        /**
		@brief 播放驯鹿发光闪亮的效果
		@param position 播放的位置 view坐标
		*/
        public static void playZsDeerFlashEffect(Vector3 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.XMAS_DEER_FLASH);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // Pooled after 1.2 s, with no callback.
            LeanTween.delayedCall(1.2f, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
        }

        /**
		@brief 播放礼品盒破碎的效果
		@param position 播放效果的位置 view坐标
		*/
        public static void playZsGiftCrushEffect(Vector3 position)
        {
            string name = getFileNameFromPieceEffctTable(PIECE_EFFCT_TYPE.XMAS_GIFT_CRUSH);
            GameObject effct = playEffectByName(name, position, new Vector3(0, 0, 0), "board");

            // Pooled after 0.66 s, with no callback.
            LeanTween.delayedCall(0.66f, () =>
            {
                PrefabPoolManager.Singleton.DespawnObject(effct, PREFAB_TYPE.EFFECT);
            });
        }

        static public void switchEffect(PIECE_EFFCT_TYPE type)
        {
            // The first call for a type loads and splits that row's holder list and starts its
            // cursor at 0. The row must exist in PieceEffctTable.
            if (!m_effectIndexs.ContainsKey(type))
            {
                m_effectIndexs.Add(type, 0);
                m_effectHolders.Add(type, TSingleton<TableDB>.Singleton.PieceEffctTable[(int)type].m_PieceEffectHolders.Split(','));
            }
            // Advances the cursor and wraps to 0 once it equals the holder count, so n holders
            // give n + 1 states: 0 for the table name, then 1 to n. Example with 2 holders: the
            // first call goes 0 to 1, then 2, then back to 0.
            m_effectIndexs[type] = m_effectIndexs[type] == m_effectHolders[type].Length ? 0 : m_effectIndexs[type] + 1;
        }
    }
}
