/*
 * Runs the newbie-guide steps. SetGuide loads a step's table row unless PlayerPrefs marks it done,
 * ShowGuide opens the NewbieGuide window for that row and, for board steps, raises the sorting
 * order of the listed cells so they draw above the overlay, and CompleteGuide stores completion
 * and clears the step. The current row in _curGuideCfg is the shared state: ShowGuide and
 * IsGuidePiece need SetGuide to have set it first. ResetSortingOrder puts the board back to fixed
 * layer values.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Collections;
using ClientCore;


public class GuideManager
{
    /// <summary>
    /// Row of the active step; null before SetGuide finds a row and after CompleteGuide.
    /// </summary>
    TableNewbieGuide _curGuideCfg;

    /// <summary>
    /// Private constructor; the single instance comes from TSingleton through the instance
    /// property.
    /// </summary>
    GuideManager()
    {

    }

    public static GuideManager instance { get { return TSingleton<GuideManager>.Singleton; } }

    /// <summary>
    /// 完成教学步骤
    /// </summary>
    /// <param name="guideId"></param>
    public void CompleteGuide(int guideId)
    {
        // Completion is stored as PlayerPrefs key "Guide" plus the id, for example "Guide30", and
        // IsCompleteGuide checks only that the key exists.
        PlayerData.instance.GuideId = 0;
        PlayerPrefs.SetInt("Guide" + guideId, 1);

        // Steps 30 and 40 restore board sorting orders including conveyors; step 42 marks the
        // whole guide finished on PlayerData.
        if (guideId == 30)
        {//取消的闪烁效果
            ResetSortingOrder(true);
        }
        if (guideId == 40)
        {//取消效果1
            ResetSortingOrder(true);
        }
        if (guideId == 42)
        {
            PlayerData.instance.IsFinishGuide = true;
        }
        // Board input stops being filtered by this step's cells once the delegates are removed.
        NewbieGuideControl.instance.CleanDeleaget();
        _curGuideCfg = null;
    }

    /// <summary>
    /// 当前引导配置
    /// </summary>
    public TableNewbieGuide curGuideCfg
    {
        get { return _curGuideCfg; }
    }

    /// <summary>
    /// 设置这个ID对应的引导动画
    /// </summary>
    /// <param name="guideId"></param>
    public void SetGuide(int guideId)
    {
        // A completed step leaves _curGuideCfg and GuideId as they were, so a following ShowGuide
        // shows the step that was already current.
        if (IsCompleteGuide(guideId))
        {
            return;
        }

        Table<TableNewbieGuide> table = TSingleton<TableDB>.Singleton.NewbieGuideTable;
        // An id missing from the table also leaves the current step unchanged.
        if (table.ContainsRow(guideId))
        {
            _curGuideCfg = table[guideId];
            PlayerData.instance.GuideId = _curGuideCfg.m_ID;
        }
    }

    /// <summary>
    /// GuideManager is not a MonoBehaviour, so this coroutine must be started by one; after the
    /// delay it shows whatever step is current at that moment.
    /// </summary>
    public IEnumerator WaitShowGuide(float time)
    {
        yield return new WaitForSeconds(time);
        instance.ShowGuide();
    }

    /// <summary>
    /// 显示该引导
    /// </summary>
    public void ShowGuide()
    {
        if (curGuideCfg != null)
        {
            // The row is passed as the window's first parameter, which NewbieGuideControl.OnShow
            // reads as param[0].
            UIManager.instance.ShowWindow("NewbieGuide", new object[] { curGuideCfg },UILayer.Guide);
            UIManager.instance.OnDataChange("NewbieGuide");
            NewbieGuideControl.instance.SetDeleaget();
            // Type 2 is a board step: cells listed in the row's pieces are lifted above the
            // overlay while the rest keep their current order.
            if (curGuideCfg.m_GuideType == 2)
            {
                GridManager.Instance().createManager.guide.gameObject.SetActive(true);
                // Only enabled cells whose highest piece is non-null are changed; a listed cell
                // without a top piece keeps all its layer orders.
                for (int i = 0; i < Global.GRID_WIDTH; i++)
                {
                    for (int j = 0; j < Global.GRID_HEIGHT; j++)
                    {
                        Grid _grid = GridManager.instance.m_grids[i, j];
                        if (_grid.enabled)
                        {
                            BasePiece tempPiece = _grid.getHighestPiece();
                            if (tempPiece != null)
                            {
                                if (tempPiece.pieceColor == "striped" || tempPiece.pieceColor == "bomb")
                                {
                                    // Guide cells get 17 for the top and middle layers, 16 for
                                    // under and bottom, and 15 for the "di" background; striped
                                    // and bomb pieces are set through the first child
                                    // SpriteRenderer instead of spriteRender.
                                    tempPiece.getGameObject().GetComponentInChildren<SpriteRenderer >().sortingOrder = IsGuidePiece(i, j) ? 17 :tempPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().sortingOrder;
                                }
                                else
                                {
                                    tempPiece.spriteRender.sortingOrder = IsGuidePiece(i, j) ? 17 : tempPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().sortingOrder;
                                }
                                BasePiece middlePiece = _grid.middlePiece;
                                if (middlePiece != null)
                                {
                                    middlePiece.spriteRender.sortingOrder = IsGuidePiece(i, j) ? 17 :middlePiece.spriteRender.sortingOrder;
                                }

                                BasePiece underPiece = _grid.underPiece;
                                if (underPiece != null)
                                {
                                    underPiece.spriteRender.sortingOrder = IsGuidePiece(i, j) ? 16 :underPiece.spriteRender.sortingOrder;
                                }
								// For step 30, every conveyor on an occupied cell goes to 16,
								// whether or not the cell is listed.
								if (curGuideCfg.m_ID == 30) {
									SpriteRenderer conveyor;
									GridManager.Instance ().createManager._dicConveyor.TryGetValue (new Vector2 (i, j), out conveyor);
									if(conveyor !=null){
										conveyor.sortingOrder = 16;
									}
								}
                                BasePiece bottomPiece = _grid.bottomPiece;
                                if (bottomPiece != null)
                                {
                                    bottomPiece.spriteRender.sortingOrder = IsGuidePiece(i, j) ? 16 :bottomPiece.spriteRender.sortingOrder;
                                }

                                // Backgrounds of cells that are not guide cells are set to 2, the
                                // same value ResetSortingOrder uses.
                                _grid.getGameObject().transform.Find("di").GetComponentInChildren<SpriteRenderer>(true).sortingOrder = IsGuidePiece(i, j) ? 15 :2;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Reached when ShowGuide runs before SetGuide has found a row.
            Debug.LogError("需要先设置引导");
        }
    }

    /// <summary>
    /// 重新设置排序
    /// </summary>
    public void ResetSortingOrder( bool withConveyors=false)
    {
        // Restores fixed orders: top 7 (striped or bomb child renderer 6), middle 6, bottom 5,
        // under 4, background 2, and conveyors 5 only when withConveyors is true; cells without a
        // highest piece are skipped, as in ShowGuide.
        for (int i = 0; i < Global.GRID_WIDTH; i++)
        {
            for (int j = 0; j < Global.GRID_HEIGHT; j++)
            {
                Grid _grid = GridManager.instance.m_grids[i, j];
                if (_grid.enabled)
                {
                    BasePiece tempPiece = _grid.getHighestPiece();
                    if (tempPiece != null)
                    {
                        if (tempPiece.pieceColor == "striped" || tempPiece.pieceColor == "bomb")
                        {
                            tempPiece.getGameObject().GetComponentInChildren<SpriteRenderer>().sortingOrder = 6;
                        }
                        else
                        {
                            tempPiece.spriteRender.sortingOrder = 7;
                        }
                        BasePiece middlePiece = _grid.middlePiece;
                        if (middlePiece != null)
                        {
                            middlePiece.spriteRender.sortingOrder = 6;
                        }

                        BasePiece underPiece = _grid.underPiece;
                        if (underPiece != null)
                        {
                            underPiece.spriteRender.sortingOrder = 4;
                        }
                        BasePiece bottomPiece = _grid.bottomPiece;
                        if (bottomPiece != null)
                        {
                            bottomPiece.spriteRender.sortingOrder = 5;
                        }
                        if (withConveyors == true)
                        {
                            SpriteRenderer conveyor;
                            GridManager.Instance().createManager._dicConveyor.TryGetValue(new Vector2(i, j), out conveyor);
                            if (conveyor != null)
                            {
                                conveyor.sortingOrder = 5;
                            }
                        }
                        _grid.getGameObject().transform.Find("di").GetComponentInChildren<SpriteRenderer>(true).sortingOrder = 2;
                    }
                }
            }
        }
    }

    public bool IsGuidePiece(int x, int y)
    {
        // Linear scan of the current row's pieces, false with no step or no list; for pieces (3,4)
        // and (3,5), IsGuidePiece(3,5) is true and IsGuidePiece(4,5) is false.
        if (curGuideCfg == null) return false;
        List<Point> pieces = curGuideCfg.pieces;
        if (pieces == null) return false;

        for (int i = 0; i < pieces.Count; i++)
            if (pieces[i].x == x && pieces[i].y == y)
                return true;
        return false;
    }

    public bool IsCompleteGuide(int guideId)
    {
        return PlayerPrefs.HasKey("Guide" + guideId);
    }
}
