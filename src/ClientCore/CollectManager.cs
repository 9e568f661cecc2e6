/*
 * Decides when a collect piece may be produced, from the target_collect entries in the level
 * config. The constructor copies those entries into collectList, and getCollectType tests them in
 * order with isAllConditionPass, which counts collect pieces on the board and combines step,
 * score, previous and random checks. The first entry that passes is removed and reported as 1.
 * checkPieceSwitchedDrop separately drops any collect piece sitting on the selected or target cell
 * of a swap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MatchGame.MapEditor;
using ClientCore.MatchGame.Piece;

namespace ClientCore
{
    public class CollectManager
    {
        List<EditorModelCollectItem> collectList = new List<EditorModelCollectItem>();

        /// <summary>
        /// Shared by isAllConditionPass and isPreviousPass; entries whose needPrevious is not 0
        /// pass that check only while it is true.
        /// </summary>
        public bool lastCollect = false;

        /// <summary>
        /// Scratch count rebuilt by every isAllConditionPass call.
        /// </summary>
        int collectcount;
        public CollectManager()
        {
            initCollects();
        }

        /// <summary>
        /// Checks both swap positions held by GridManager; each is skipped when null or when its
        /// middle piece is missing or not named collect.
        /// </summary>
        public void checkPieceSwitchedDrop()
        {
            if (GridManager.Instance().m_selectedPiece != null)
            {
                Point pos = GridManager.Instance().m_selectedPiece;
                if (GridManager.Instance().m_grids[pos.x, pos.y].middlePiece != null && GridManager.Instance().m_grids[pos.x, pos.y].middlePiece.name == "collect")
                {
                    ((Collect)GridManager.Instance().m_grids[pos.x, pos.y].middlePiece).dropOut();
                }
            }

            if (GridManager.Instance().m_targetPiece != null)
            {
                var target = GridManager.Instance().m_targetPiece;
                if (GridManager.Instance().m_grids[target.x, target.y].middlePiece != null && GridManager.Instance().m_grids[target.x, target.y].middlePiece.name == "collect")
                {
                    ((Collect)GridManager.Instance().m_grids[target.x, target.y].middlePiece).dropOut();
                }
            }
        }


        /// <summary>
        /// Consumes at most one entry per call: the loop returns right after RemoveAt, so the
        /// shifted indices are never read. Returns 0 when the list is empty or nothing passes.
        /// </summary>
        public int getCollectType()
        {
            if (collectList.Count == 0)
            {
                return 0;
            }

            for (int i = 0; i < collectList.Count; i++)
            {
                if (isAllConditionPass(i))
                {
                    collectList.RemoveAt(i);
                    lastCollect = false;
                    return 1;
                }
            }

            return 0;
        }

        void initCollects()
        {
            // A null target_collect leaves collectList empty, so getCollectType then always
            // returns 0.
            EditorModelLevel level = GridManager.Instance().getLevelConfig().getRawConfig();
            if (level.target_collect != null)
            {
                for (int i = 0; i < level.target_collect.Length; i++)
                {
                    collectList.Add(level.target_collect[i]);
                }
            }
        }

        /// <summary>
        /// Passes when the current step equals the entry's needStep (needStep 5 at step 5 gives
        /// true), or when fewer collect pieces are on the board than ItemManager's _collectCount
        /// holds, and the entry's score, previous and random checks pass too. lastCollect then
        /// stays true until getCollectType consumes an entry.
        /// </summary>
        public bool isAllConditionPass(int index)
        {
            // Rescans the whole board on each call, so getCollectType repeats the scan for every
            // entry it tests.
            collectcount = 0;
            for (int i = 0; i < Global.GRID_WIDTH; i++)
            {
                for (int j = 0; j < Global.GRID_HEIGHT; j++)
                {
                    if (GridManager.Instance().m_grids[i, j].middlePiece != null && GridManager.Instance().m_grids[i, j].middlePiece.name == "collect")
                    {
                        collectcount++;
                    }
                }
            }

            // On an exact step match the result ignores the lastCollect latch below, though
            // isPreviousPass may still read it.
            if (GridManager.Instance().targetManager.getStep() == collectList[index].needStep)
            {
                return isScorePass(index) && isPreviousPass(index) && isRandomPass(index);
            }

            if (collectcount < TSingleton<ItemManager>.Singleton._collectCount.Count)
            {
                lastCollect = true;
            }

            return lastCollect && isScorePass(index) && isPreviousPass(index) && isRandomPass(index);
        }

        public bool isPreviousPass(int index)
        {
            // needPrevious 0 means no requirement, which passes only under CombineMode.Or; any
            // other value follows lastCollect.
            if (collectList[index].needPrevious == 0)
            {
                return collectList[index].combineMode == CombineMode.Or;
            }
            else
            {
                return lastCollect;
            }
        }

        public bool isRandomPass(int index)
        {
            // True only when isRandom is -1 and the mode is CombineMode.Or; every other setting
            // fails.
            return collectList[index].isRandom == -1 && (collectList[index].combineMode == CombineMode.Or);
        }

        public bool isScorePass(int index)
        {
            // needScore -1 passes only under CombineMode.Or; otherwise the score must reach it,
            // e.g. score 1200 with needScore 1000 passes.
            if (collectList[index].needScore == -1)
            {
                return collectList[index].combineMode == CombineMode.Or;
            }

            return (GridManager.Instance().targetManager.getScore() >= collectList[index].needScore);
        }

        /// <summary>
        /// Compares stepUsed with needStep using &gt;=, unlike the exact getStep match in
        /// isAllConditionPass.
        /// </summary>
        public bool isStepPass(int index)
        {
            if (collectList[index].needStep == -1)
            {
                return collectList[index].combineMode == CombineMode.Or;
            }
            return (GridManager.Instance().targetManager.stepUsed >= collectList[index].needStep);
        }
    }
}
