/*
 * Tracks a level's progress: steps left, score and stars, per-piece crush targets and fish
 * targets. It also decides when the level ends and which end screen follows. The constructor reads
 * everything from GridManager's current level config, so that config must be loaded first. During
 * play, CrushPiece counts a crushed piece against its target and sends an ORDER event to the
 * GamePanel UI, useStep spends steps and sends a STEP event, and addScore raises score and stars.
 * endLevel then calls isFinished, which also consults the IsOrderFinish delegate, to choose
 * between showGameOver's win branch and the BuySteps popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ClientCore;
using MatchGame.MapEditor;

namespace ClientCore
{
    public class TargetManager
    {
        #region 消消乐目标
        /// <summary>
        /// Keyed by piece prefab name from Common.getPiecePrefabNameByID; each TargetNum tracks
        /// progress toward that piece's required count.
        /// </summary>
        private Dictionary<string, TargetNum> _targetsDic = new Dictionary<string, TargetNum>();
        /// <summary>
        /// 当前的目标步数.
        /// </summary>
#pragma warning disable 108
        public TargetManager.OrderLeftDelegate GetOrderLeft;
        public bool isBonusEnd = false; //bonus step end.
        public bool isEnd = false; // time end on player control.
        /// <summary>
        /// Holds the result of isFinished as captured by endLevel; customStat and
        /// leftThreeStepAction read it later.
        /// </summary>
        private bool isFinish = false; // finish
        public TargetManager.OrderFinishDelegate IsOrderFinish;
        private string levelType; //common,timer,weeklyAnts,boss
        public int lifeBuyed;
        /// <summary>
        /// Number of star thresholds reached, from 0 to 3; it is also the index of the next
        /// threshold in getStar().
        /// </summary>
        private int star;
        /// <summary>
        /// Counts useStep calls rather than steps spent: each call adds one, whatever its count.
        /// </summary>
        public int stepUsed;
        public bool isOver = false;
        #endregion

        /// <summary>
        /// True once every entry in _targetsDic reports finish; OnReachTarget recomputes it after
        /// each counted crush.
        /// </summary>
        private bool _isFinishTarget;
        /// <summary>
        /// Piece names from the level targets, excluding empty names and "collect";
        /// finishFishTarget removes them as they are met.
        /// </summary>
        private List<string> fishTargets; // 越狱目标
        /// <summary>
        /// addScore matches its first extra argument's '|'-separated names against these keys on
        /// boss levels.
        /// </summary>
        Dictionary<string, int> m_Target = new Dictionary<string, int>(); // boss 目标
        /// <summary>
        /// Steps left at the moment showGameOver takes its win branch.
        /// </summary>
        public int OverStep = 0;    //final step
        private FakeInt score = new FakeInt(0);
        private FakeInt step = new FakeInt(0);

        public TargetManager()
        {
            // initLevel runs first so levelType and the step count are set before the target lists
            // are built; all three read GridManager's level config.
            initLevel();
            initBossTarget();
            initFishTargets();

            InitTarget();
        }

        public Dictionary<string, TargetNum> targetsDic
        {
            get { return _targetsDic; }
        }

        public bool isFinishTarget
        {
            get { return _isFinishTarget; }
        }

        public void addBossRoundNum()
        {
        }

        public void addScore(int value, params string[] param)
        {
            // Boss hits apply only on boss levels that are not yet finished; note that isFinished
            // is called here with its side effects.
            if (param.Length > 0 && levelType == "boss" && !isFinished())
            {
                // param[0] is a '|'-separated list of names; only the first one found in m_Target
                // triggers hitBoss, and then the loop stops.
                string[] data = param[0].Split("|".ToCharArray());
                if (data != null && data.Length > 0)
                {
                    for (int i = 0; i < data.Length; i++)
                    {
                        if (m_Target.ContainsKey(data[i]))
                        {
                            hitBoss(m_Target[data[i]], param);
                            break;
                        }
                    }
                }
            }
            score.addValue(value);
            checkStar();
            updateScore();
            // With four or more extras, param[1] is the text type and param[2], param[3] are piece
            // coordinates; the position is shifted by Constants.gap on y and by -1 on z.
            if (param.Length >= 4)
            {
                showScoreText(value, StringUtils.StringToInt(param[1]), Common.getPiecePosition(StringUtils.StringToInt(param[2]), StringUtils.StringToInt(param[3])) + new Vector3(0, Constants.gap, -1));
            }
            if (GridManager.Instance().getLevelConfig().m_TargetType == TARGET_TYPE.WEEKLY && GridManager.Instance().getLevelConfig().getRawConfig().weekly_type == 1)
            {
            }
        }

        public void addStep(int count)
        {
            step.addValue(count);
        }

        /// <summary>
        /// Handles the buy-steps result. A positive count adds the steps, clears isEnd and unlocks
        /// touch so play resumes; zero or less goes to showGameOver.
        /// </summary>
        public void addStepCallback(int count)
        {
            if (count > 0)
            {
                addStep(count);
                isEnd = false;
                GridManager.Instance().touchLock = false;
            }
            else
            {
                showGameOver();
            }
        }

        /// <summary>
        /// Marks the bonus steps as done and hands control back to the main FSM's check-and-crush
        /// state.
        /// </summary>
        public void bonusEndCallback()
        {
            isBonusEnd = true;
            GridManager.Instance().getMain().GetFSM().ChangeState(MainState_CheckAndCrush.Instance());
        }

        /// <summary>
        /// Compares against getStar()[star] and advances at most one star per call. With thresholds
        /// 100, 200, 300 and a score jumping from 0 to 250, star becomes 1 now and 2 only on the
        /// next call.
        /// </summary>
        public void checkStar()
        {
            if (star < 3 && score.getValue() >= GridManager.Instance().getLevelConfig().getStar()[star])
            {
                star++;
            }
        }

        /// <summary>
        /// Only weekly levels ask weeklyMatch; when it reports finished, its onTargetFinished
        /// handler runs.
        /// </summary>
        public void checkWeeklyFinished()
        {
            if (levelType == "weekly")
            {
                if (GridManager.Instance().weeklyMatch.isWeeklyFinish())
                {
                    GridManager.Instance().weeklyMatch.onTargetFinished();
                }
            }
        }

        public void customStat()
        {
            if (!isFinish)
            {
                string gs = string.Empty;
                for (int i = 0; i < fishTargets.Count; i++)
                {
                    gs = gs + fishTargets[i] + ",";
                }
            }
        }


        /// <summary>
        /// Sets isEnd and records isFinish before choosing the end screen. A won level goes to
        /// showGameOver, and so does an unwon one, except on weekly levels of weekly type 1, where
        /// nothing is shown here.
        /// </summary>
        public void endLevel()
        {
            isFinish = isFinished();
            isEnd = true;
            if (isFinish)
            {
                showGameOver();
            }
            else
            {
                if (GridManager.Instance().getLevelConfig().m_TargetType != TARGET_TYPE.WEEKLY || GridManager.Instance().getLevelConfig().getWeeklyType() != 1)
                {
                    showGameOver();
                }
                else
                {
                    // nothing
                }
            }
        }

        public void endStat()
        {
        }

        /// <summary>
        /// Maps the piece id to its name and removes one matching entry; ids not in the list are
        /// ignored.
        /// </summary>
        public void finishFishTarget(int piece)
        {
            string formatName = Common.getPieceNameByID(piece);
            if (fishTargets.Contains(formatName))
            {
                fishTargets.Remove(formatName);
            }
        }

        public List<string> getFishTargets()
        {
            return fishTargets;
        }

        public int getScore()
        {
            return score.getValue();
        }

        public int getStep()
        {
            return step.getValue();
        }

        public void hitBoss(int value, params string[] param)
        {
        }

        private void initBossTarget()
        {
        }

        /// <summary>
        /// Uses getPieceNameByID, a different mapping from the prefab names that key _targetsDic.
        /// </summary>
        private void initFishTargets()
        {
            fishTargets = new List<string>();
            EditorModelPieceItem[] targets = GridManager.Instance().getLevelConfig().getTargetCopy();
            for (int i = 0; i < targets.Length; i++)
            {
                string pieceName = Common.getPieceNameByID(targets[i].piece);
                if (pieceName != string.Empty && pieceName != "collect")
                {
                    fishTargets.Add(pieceName);
                }
            }
        }

        /// <summary>
        /// init targets .
        /// </summary>
        public void initLevel()
        {
            // Resets per-level counters from the level config; score and star return to zero, so
            // checkStar starts again from the first threshold.
            step.setValue(GridManager.Instance().getLevelConfig().getStep());
            levelType = GridManager.Instance().getLevelConfig().getType();
            star = 0;
            score.setValue(0);
            isEnd = false;
            isBonusEnd = false;
            stepUsed = 0;
            lifeBuyed = 0;
        }

        /// <summary>
        /// Order completion comes from the IsOrderFinish delegate (false when unset) and is forced
        /// to false on weekly levels. If the order is done but no star is earned yet, the score is
        /// topped up to exactly the first threshold. For example, a score of 40 with a threshold of
        /// 100 adds 60, checkStar grants star 1, and the call returns true.
        /// </summary>
        public bool isFinished()
        {
            bool orderFinished = false;
            if (IsOrderFinish != null)
            {
                orderFinished = IsOrderFinish();
            }
            else
            {
                orderFinished = false;
            }
            if (levelType == "weekly")
            {
                orderFinished = false;
            }
            if (star < 1 && orderFinished)
            {
                addScore(GridManager.Instance().getLevelConfig().getStar()[0] - score.getValue());
            }
            return star > 0 && orderFinished;
        }

        /// <summary>
        /// The level ends when no steps are left or all crush targets are met; this uses
        /// _isFinishTarget, not isFinished.
        /// </summary>
        public bool isLevelEnd()
        {
            return step.getValue() == 0 || isFinishTarget;
        }

        public void leftFiveStepAction()
        {
        }

        public void leftThreeStepAction()
        {
            if (!isFinish)
            {
                if ((levelType == "common"))
                {
                }
            }
        }

        /// <summary>
        /// Pieces whose color is not a target, and any piece after all targets are met, are ignored
        /// with no UI update.
        /// </summary>
        public void CrushPiece(BasePiece piece)
        {
            if (!_targetsDic.ContainsKey(piece.pieceColor))
            {
                return;
            }
            if (_isFinishTarget) return;
            UpdateTarget(piece.pieceColor);
            object[] param = new object[]
                {
                    UILogicEventEnum.ORDER,
                    piece
                };
            TSingleton<UIManager>.Singleton.OnDataChange("GamePanel", param);
        }

        #region 显示或隐藏窗体

        public void showAddStepPopup()
        {
        }

        /// <summary>
        /// Both branches clear the item manager's item ids first. The win branch depends on
        /// _isFinishTarget: it records OverStep, adds stamina, raises the user level unless
        /// LoadTest is set, counts a clear while the food event is open, and saves the user.
        /// Otherwise the BuySteps popup opens over a background mask.
        /// </summary>
        public void showGameOver()
        {

            TSingleton<ItemManager>.Singleton._itemId.Clear();
            if (isFinishTarget)
            {
                TSingleton<ItemManager>.Singleton.isRainbowOver = true;

                customStat();
                OverStep = getStep();

                Stamina.instance.IncreaseStamina();

                if (PlayerData.instance.LoadTest == false)
                    GameRecord.User.level++;

                if (PlayerData.instance.IsFoodActiveOpen)
                    GameRecord.User.ThroughCount++;

                TSingleton<GameRecord>.Singleton.SaveUser(true);
            }
            else
            {
                TSingleton<UIManager>.Singleton.ShowWindow("BuySteps", new UnityEngine.Object[0], UILayer.Popup);
                GamePanelControl.instance.bgMask.gameObject.SetActive(true);
            }
        }

        public void showScoreText(int score, int type, Vector3 position)
        {
        }

        public void updateScore()
        {
        }

        #endregion

        #region 自定义窗体

        public void addEnegry(int val)
        {
        }

        /// <summary>
        /// Steps are subtracted only while positive and then clamped at zero, so with 1 step left,
        /// useStep(2) gives -1 and then 0. GamePanel receives a STEP event with the new count.
        /// </summary>
        public void useStep(int count)
        {
            if (step.getValue() > 0)
            {
                step.minusValue(count);
            }
            stepUsed++;
            step.setValue(Mathf.Max(0, step.getValue()));
            object[] param = new object[]
                {
                    UILogicEventEnum.STEP,
                    step.getValue()
                };
            TSingleton<UIManager>.Singleton.OnDataChange("GamePanel", param);
        }

        private void InitTarget()
        {
            // Builds one TargetNum per target entry; a repeated piece overwrites the earlier entry
            // and keeps the later index.
            EditorModelPieceItem[] targets = GridManager.Instance().getLevelConfig().getTargetCopy();     // 过关目标
            for (int i = 0; i < targets.Length; i++)
            {
                EditorModelPieceItem editorPiece = targets[i];
                TargetNum targetNum = new TargetNum(editorPiece.count);
                var pieceColor = Common.getPiecePrefabNameByID(editorPiece.piece);
                _targetsDic[pieceColor] = targetNum;
                targetNum.index = i;
            }
        }

        /// <summary>
        /// Logs and returns null when the name is not a target, so callers must check for null.
        /// </summary>
        public TargetNum GetTargetNum(string name)
        {
            if (!_targetsDic.ContainsKey(name))
            {
                Debug.Log("can't find target piece color: " + name);
                return null;
            }
            return _targetsDic[name];
        }

        /// <summary>
        /// Assumes name is a key, which CrushPiece checks first. If a "collect" piece completes
        /// every target, the FSM switches to check-and-crush.
        /// </summary>
        private TargetNum UpdateTarget(string name)
        {
            TargetNum targetNum = _targetsDic[name];
            targetNum.AddValue();
            OnReachTarget();

            if (_isFinishTarget && name.Equals("collect"))
            {
                GridManager.Instance().getMain().GetFSM().ChangeState(MainState_CheckAndCrush.instance);
            }

            return targetNum;
        }

        /// <summary>
        /// Scans all targets and stops at the first unfinished one; an empty dictionary leaves the
        /// flag true.
        /// </summary>
        private void OnReachTarget()
        {
            _isFinishTarget = true;
            var it = _targetsDic.GetEnumerator();
            while (it.MoveNext())
            {
                if (!it.Current.Value.finish)
                {
                    _isFinishTarget = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Sums leftValue over all targets; the result is sent with the defeat stats.
        /// </summary>
        private int GetLeftTargetCount()
        {
            var it = _targetsDic.GetEnumerator();
            int leftNum = 0;
            while (it.MoveNext())
                leftNum += it.Current.Value.leftValue;
            return leftNum;
        }

        #endregion

        //游戏胜利

        public void GameWin()
        {
            // Repeats the bookkeeping of showGameOver's win branch, without setting isRainbowOver
            // or OverStep.
            TSingleton<ItemManager>.Singleton._itemId.Clear();


            customStat();
            Stamina.instance.IncreaseStamina();


            if (PlayerData.instance.LoadTest == false)
                GameRecord.User.level++;

            if (PlayerData.instance.IsFoodActiveOpen)
                GameRecord.User.ThroughCount++;

            TSingleton<GameRecord>.Singleton.SaveUser(true);
        }

        //游戏失败

        public void GameDefeat()
        {
            // Reports the failure, the targets still left and the user's silver, each tagged with
            // the level name, before opening the BuySteps popup.
            SoundManager.instance.PlayAudio(2);
            string levelName = GridManager.Instance().getLevelConfig().levelname;
            StatManager.instance.FailLevel(levelName);

            Dictionary<StatEventParam, string> ep = new Dictionary<StatEventParam, string>();
            ep.Add(StatEventParam.Level, levelName);
            StatManager.instance.Event(StatEvent.Left_Targets, ep, GetLeftTargetCount());
            Dictionary<StatEventParam, string> ep2 = new Dictionary<StatEventParam, string>();
            ep2.Add(StatEventParam.Level, levelName);
            StatManager.instance.Event(StatEvent.LeftCoin, ep2, GameRecord.User.silver);

            TSingleton<UIManager>.Singleton.ShowWindow("BuySteps", new UnityEngine.Object[0], UILayer.Popup);
            GamePanelControl.instance.bgMask.gameObject.SetActive(true);
        }

        /// <summary>
        /// Signature of IsOrderFinish, which isFinished consults.
        /// </summary>
        public delegate bool OrderFinishDelegate();

        public delegate int OrderLeftDelegate();
    }
}
