/*
 * Runs the board's idle state. On each entry it adds a boss round when the step count has changed
 * since the last entry and checks weekly progress. It then either plays the victory sequence or
 * calls GameDefeat when no steps remain and the target is unmet. Each update it releases the touch
 * lock once the board has settled, turns stored rainbow energy into a rainbow piece, counts
 * settled frames to trigger the move hint and operation playback, and shakes trees every ten
 * seconds. Victory chains CheckBomb, CheckRainbow and CheckBomb again through their onChecked
 * callbacks, then spends leftover steps before showing the victory panel.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientCore;
using UnityEngine.UI;

namespace ClientCore
{
    /// <summary>
    /// main logic idle
    /// 1, check whether the level target is finished
    /// 2, create rainbow pieces when enough energy is collected
    /// 3, show move hints when every piece is stable
    /// </summary>
    public class MainState_Idle : State<LogicMain>
    {
        /// <summary>
        /// Counts settled frames during one stay; OnEnter and OnExit both reset it to 1, so the 60
        /// and 300 thresholds in OnUpdate are measured from entry.
        /// </summary>
        private int idleCount;
        /// <summary>
        /// Shared object, created on first call to Instance().
        /// </summary>
        public static MainState_Idle instance;
        bool _isCheckedFinish;

        //stun level and week
        float _updateTime;
        /// <summary>
        /// Seconds between tree-shake checks; _updateTime accumulates frame time against it.
        /// </summary>
        float _checkTimer = 10f;

        /// <summary>
        /// Step count seen at the previous entry. It is read from the target manager when this
        /// object is constructed, so GridManager must already exist by then.
        /// </summary>
        public int lastStep = GridManager.Instance().targetManager.getStep();

        protected override void OnEnter(LogicMain Entity)
        {
            //for week stun level
            if (GridManager.Instance().targetManager.getStep() != lastStep)
            {
                // Runs only when the step count differs from the one stored at the last entry;
                // e.g. 12 stored and 11 now adds one round and stores 11.
                GridManager.Instance().targetManager.addBossRoundNum();
                lastStep = GridManager.Instance().targetManager.getStep();
            }
            //for week stun 
            GridManager.Instance().targetManager.checkWeeklyFinished();

            // The move-helper and weekly idle hooks run only while the game has not ended.
            if (!GridManager.Instance().targetManager.isEnd)
            {
                MoveHelper.onIdleStateEnter();

                GridManager.Instance().weeklyMatch.onIdleState();
            }
            CheckFinishTarget();
            
            
            // Defeat needs both conditions, so a target met on the last move goes to victory
            // instead of defeat.
            if (!GridManager.Instance().targetManager.isFinishTarget && GridManager.Instance().targetManager.getStep() == 0)
            { 
                GridManager.Instance().targetManager.GameDefeat();
            }
            idleCount = 1;
        }

        /// <summary>
        /// 统计
        /// </summary>
        private void StatLevel(Level level)
        {
            // Reports the level as finished. Only level ids 1, 30, 55 and 80 also send their
            // matching first-clear event.
            StatManager.instance.FinishLevel(level.levelname);
            if (level.levelId == 1)
            {
                StatManager.instance.FirstEvent(StatEvent.Level_Clear1);
            }
            else if (level.levelId == 30)
            {
                StatManager.instance.FirstEvent(StatEvent.Level_Clear30);
            }
            else if (level.levelId == 55)
            {
                StatManager.instance.FirstEvent(StatEvent.Level_Clear55);
            }
            else if (level.levelId == 80)
            {
                StatManager.instance.FirstEvent(StatEvent.Level_Clear80);
            }
        }

        /// <summary>
        /// On a met target this records stats, locks touch, stores the remaining steps and plays
        /// the victory banner tween chain, which ends in StartBonus.
        /// </summary>
        void CheckFinishTarget()
        {
            //胜利
            if (GridManager.Instance().targetManager.isFinishTarget)
            {
                StatLevel(gridManager.level);
                if (GamePanelControl.instance != null)
                {
                    // Settings are disabled for the rest of the victory sequence.
                    GamePanelControl.instance.SettingButton.GetComponent<Button>().enabled = false;
                }
                Dictionary<StatEventParam, string> dic = new Dictionary<StatEventParam, string>();
                dic.Add(StatEventParam.Level, gridManager.level.levelname);
                // Reports the player's current silver for this level.
                StatManager.instance.Event(StatEvent.LeftCoin, dic, GameRecord.User.silver);
                Debug.Log("Idle Enter Finish Target");
                // Touch stays locked, because OnUpdate never releases it while the target is
                // finished.
                gridManager.touchLock = true;

                int step = GridManager.Instance().targetManager.getStep();
                // OverStep records the steps left at the moment of victory; e.g. winning with 5
                // steps stores 5.
                GridManager.Instance().targetManager.OverStep = step;
                    // The left-moves event is only sent when ContinuousFailLevels is zero.
                    if (PlayerData.instance.ContinuousFailLevels == 0)
                    {
                        Dictionary<StatEventParam, string> dic2 = new Dictionary<StatEventParam, string>();
                        dic2.Add(StatEventParam.Level, gridManager.level.levelname);
                        StatManager.instance.CustomEvent(StatEvent.LeftMoves_Level + gridManager.level.levelname, dic2, step);
                    }
                    
                    TSingleton<ItemManager>.Singleton.isRainbowOver = true;
                GamePanelControl.instance.shengliImage.gameObject.SetActive(true);
                    // The level reward is read from the gold table, keyed by the integer level
                    // name, and shown on the reward text.
                    TSingleton<GoodsManager>.Singleton.levelRewardCount = TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_LevelBaseAward;
                    GamePanelControl.instance.rewardText.text = TSingleton<GoodsManager>.Singleton.levelRewardCount.ToString();
                    SoundManager.instance.PlayAudio((int)AUDIOCLIP_LIST.AUDIOCLIP_LOADED_IN, 0f);
                    // Two chained one-second moveZ tweens time the banner. After the first, the
                    // target panel fades out over 0.5 s, the gold image fades in and the banner
                    // animator gets state 1. After the second, the banner is hidden and StartBonus
                    // runs.
                    LeanTween.moveZ(GamePanelControl.instance.shengliImage.gameObject, 0f, 1f).setOnComplete(() =>
                      {
                          LeanTween.alphaCanvas(GamePanelControl.instance.targetContent.GetComponent<CanvasGroup>(), 0f, 0.5f).setOnComplete(() =>
                          {
                              EffectManager.playGoldShowEffect(GamePanelControl.instance.GoldImage.transform.position, () =>
                              {
                                  
                              });
                              GamePanelControl.instance.GoldImage.gameObject.SetActive(true);
                              LeanTween.alphaCanvas(GamePanelControl.instance.GoldImage.GetComponent<CanvasGroup>(), 1f, 0.5f);
                          });
                          GamePanelControl.instance.shengliImage.GetComponent<Animator>().SetInteger("state", 1);
                          LeanTween.moveZ(GamePanelControl.instance.shengliImage.gameObject, 0f, 1f).setOnComplete(() =>
                          {
                              GamePanelControl.instance.shengliImage.gameObject.SetActive(false);
                              StartBonus();
                          });
                      });
            }
        }

        /// <summary>
        /// Builds the bonus chain from the inside out. Each onChecked is assigned before the state
        /// change that will use it, so the order is CheckBomb, CheckRainbow, CheckBomb, then
        /// PrepareBomb or a wait, all ending in showVictory.
        /// </summary>
        private void StartBonus()
        {
            MainState_CheckBomb.instance.onChecked = () =>
              {
                  MainState_CheckRainbow.instance.onChecked = () =>
                 {
                     // CheckBomb's callback is replaced inside its own first callback, so the
                     // second CheckBomb pass runs this branch instead of restarting the chain.
                     MainState_CheckBomb.instance.onChecked = () =>
                     {
                         // Steps still left are spent by PrepareBomb, which hands this onFinished
                         // to its final CheckBomb pass.
                         if (GridManager.Instance().targetManager.getStep() > 0)
                         {
                             MainState_PrepareBomb.instance.onFinished = () =>
                             {
                                 Debug.Log("OVER");
                                 GamePanelControl.instance.showVictory();
                             };
                             GridManager.Instance().getMain().GetFSM().ChangeState(MainState_PrepareBomb.instance);
                         }
                         else
                         {
                             // With no steps left, victory shows after 36 frames on
                             // FrameSchedulerEx.
                             FrameSchedulerEx.Instance().Add(36, () =>
                             {
                                 Debug.Log("OVER");
                                 GamePanelControl.instance.showVictory();
                             });
                         }
                     };
                     GridManager.Instance().getMain().GetFSM().ChangeState(MainState_CheckBomb.instance);
                 };
                  GridManager.Instance().getMain().GetFSM().ChangeState(MainState_CheckRainbow.instance);
              };
            GridManager.Instance().getMain().GetFSM().ChangeState(MainState_CheckBomb.instance);
        }

        private void CreateRainbow(LogicMain logic)
        {
            // Needs at least one full unit of rainbow energy; e.g. a count of 2 makes one rainbow
            // now and leaves 1 for a later settled frame.
            if (TSingleton<ItemManager>.Singleton.rainbowCount >= 1f)
            {
                // The callback is set before the state change, so the finished rainbow hands
                // control to CheckAndCrush.
                MainState_PrepareRainbow.instance.onCreated = () =>
                {
                    logic.GetFSM().ChangeState(MainState_CheckAndCrush.instance);
                };
                MoveHelper.resetPiece();
                logic.GetFSM().ChangeState(MainState_PrepareRainbow.instance);
                // The count drops after ChangeState. PrepareRainbow copies it to the energy bar
                // only when its flight completes, so the bar shows the reduced value.
                TSingleton<ItemManager>.Singleton.rainbowCount--;
            }
        }

        protected override void OnUpdate(LogicMain entity)
        {
            // Touch is released only on a fully settled board: target unfinished, no tweens, no
            // drop lock, no running specials and no swap.
            if (GridManager.Instance().touchLock && !GridManager.Instance().targetManager.isFinishTarget && GridManager.Instance().isAllPieceStopTweening() && !GridManager.Instance().dropLock && GridManager.Instance().runningSpecialCount == 0 && !gridManager.isSwaping) 
            {
                GridManager.Instance().touchLock = false;
            }

            // for creating rainbow
            if (!GridManager.Instance().dropLock && GridManager.instance.IsAllPieceStable())
            {
                // Tried on every frame with no drop lock and all pieces stable.
                CreateRainbow(entity);
            }

            // Idle frames are counted only while nothing drops or tweens.
            if (!GridManager.Instance().dropLock && GridManager.Instance().isAllPieceStopTweening())
            {
                /*矩阵中所有棋子处于稳定状态下*/
                if (idleCount == 300 && !GridManager.Instance().targetManager.isFinishTarget) //idle主动提示功能300,60
                {
                    // The counter sits at 300 for exactly one frame, so the hint shows once per
                    // stay.
                    MoveHelper.showMoveHint();
                }
                if (idleCount < 300)
                {
                    idleCount++;

                    // BombCombo runs on each counted frame below 300 and stops after that.
                    GamePanelControl.instance.BombCombo();
                }
                else 
                {
                    // Stepping by 2 past 300 gives 302, 304 and so on, so the counter never
                    // returns to 300 and the hint is not repeated.
                    idleCount += 2;
                }
                if (idleCount == 60)
                {
                    // Checked after the increment, so playback runs once, on the frame the counter
                    // reaches 60.
                    TSingleton<OperationLogger>.Singleton.PlayOperation();
                }
            }

            //for stun level and week
            _updateTime += Time.deltaTime;
            // Once the accumulated time passes ten seconds the timer resets, whether or not the
            // trees shake.
            if (_updateTime > _checkTimer)
            {
                _updateTime = 0;
                if (!GridManager.Instance().dropLock && GridManager.Instance().isAllPieceStopTweening()
                    && !GridManager.Instance().targetManager.isFinishTarget)
                {
                    GridManager.Instance().TreesShake();
                }
            }
        }

        protected override void OnExit(LogicMain Entity)
        {
            // Leaving idle locks touch and resets the counter for the next stay.
            GridManager.Instance().touchLock = true;
            idleCount = 1;
        }

        public static MainState_Idle Instance()
        {
            if (instance == null)
            {
                instance = new MainState_Idle();
            }
            return instance;
        }
    }
}
