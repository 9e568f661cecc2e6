/*
 * Spends the remaining steps as a bonus. One flight is scheduled every 10 frames for each step, up
 * to the number of normal pieces. Each flight uses a step and adds bonus score, and on landing it
 * replaces a random normal piece with a special of random size. Once every flight has produced a
 * special, GoBoom crushes them 18 frames apart and then hands over to CheckBomb, whose onChecked
 * becomes onFinished.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ClientCore;

public class MainState_PrepareBomb : ClientCore.State<ClientCore.LogicMain>
{
    /// <summary>
    /// Passed on to the final CheckBomb pass; the caller sets it before entering.
    /// </summary>
    public Action onFinished;

    private static MainState_PrepareBomb _instance;

    /// <summary>
    /// Start point of each flight effect.
    /// </summary>
    public UnityEngine.Vector3 flySrcPosition;

    public MainState_PrepareBomb()
    {
        
    }

    public static MainState_PrepareBomb instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MainState_PrepareBomb();
            }
            return _instance;
        }
    }


    protected override void OnEnter(LogicMain Entity)
    {
        PrepareBoom();
    }

    /// <summary>
    /// 开始生成
    /// </summary>
    private void PrepareBoom()
    {
        List<BasePiece> pieces = gridManager.GetNormalPieceList();
        List<BasePiece> pieceNeedCrush = new List<BasePiece>();
        // Flights are capped by the pieces available; e.g. 7 steps and 4 normal pieces schedule 4
        // flights at frames 0, 10, 20 and 30.
        int spawn = Mathf.Min(GridManager.Instance().targetManager.getStep(), pieces.Count);
        for (int i = 0; i < spawn; i++)
        {
            ClientCore.FrameScheduler.Instance().add(i * 10, () =>
            {
                /*设置剩余步骤数，可用道具数。*/
                GridManager.Instance().targetManager.useStep(1);

                // Each flight removes its pick from the list, so no piece is picked twice.
                if (pieces.Count > 0)
                {
                    /*随机抽取一个normal棋子*/
                    BasePiece piece = pieces[ToolsFunctions.GetRandom(0, pieces.Count)];
                    pieces.Remove(piece);

                    Vector3 target = Common.getGridPosition(piece.x, piece.y) + new Vector3(0, 0, 0.5f);
                    // FlyArg carries the chosen piece into the landing callback.
                    FlyArg flyArg = new FlyArg { index = i, piece = piece };

                    EffectManager.gameOverFlyingEffect(flySrcPosition, target, "E_bushu_tuowei", flyArg, (objArg) =>
                    {
                        FlyArg inArg = objArg as FlyArg;

                        /*将此normal棋子炸毁并创建Bomb炸弹*/
                        BasePiece crush = inArg.piece;

                        BasePiece item = MakeSpecialPiece(crush.x, crush.y);

                        EffectManager.playEndEffect(Common.getPiecePosition(crush.x, crush.y), "E_bushu_tuowei_hit", () =>
                        {
                        });

                        if (item != null)
                        {
                            pieceNeedCrush.Add(item);
                        }
                        else
                        {
                            Debug.LogError("item is null");
                        }

                        // GoBoom starts once the number of specials made equals spawn.
                        if (pieceNeedCrush.Count == spawn)
                        {
                            Debug.Log("go boom");

                            GoBoom(pieceNeedCrush);
                        }
                    });


                    string[] paraArray = new string[4];
                    paraArray[0] = "";
                    paraArray[1] = "2";
                    paraArray[2] = piece.x.ToString();
                    paraArray[3] = piece.y.ToString();
                    // Bonus score is added when the flight launches, not when it lands.
                    GridManager.Instance().targetManager.addScore(Constants.score_bonus_step, paraArray);
                }
            });
        }
    }

    private void GoBoom(List<BasePiece> pieces)
    {
        // Crushes are spaced 18 frames apart (three pieces crush at frames 18, 36 and 54), and
        // the hand-off to CheckBomb comes 18 frames after the last one.
        ClientCore.FrameSchedulerEx.Instance().Add((pieces.Count + 1) * 18, () =>
        {
            // onFinished becomes CheckBomb's callback, so the caller learns when the final check
            // ends.
            MainState_CheckBomb.instance.onChecked = onFinished;
            Target.GetFSM().ChangeState(MainState_CheckBomb.instance);
        });

        for (int i = 0; i < pieces.Count; i++)
        {
            ClientCore.FrameSchedulerEx.Instance().Add((i + 1) * 18, new FrameTrigger {
                intVal =i, onTriggerInt = (index) =>
                {
                    BasePiece piece = pieces[index];

                    // Only bomb, coloring or striped pieces are crushed, and each is made moveable
                    // first.
                    if (piece.name == "bomb" || piece.name == "coloring" || piece.name == "striped")
                    {
                        piece.moveable = true;
                        piece.onCrush("Special");
                    }

                    if (index == pieces.Count - 1)
                    {
                        Debug.Log("boom finish");
                    }
                }
            });
        }
    }

    private BasePiece MakeSpecialPiece(int x,int y)
    {
        // Random.value picks the size: below 0.5 gives Little, below 0.8 gives Small, otherwise
        // Middle; e.g. 0.65 gives Small.
        float percent = UnityEngine.Random.value;
        string size = string.Empty;
        if (percent < 0.5f)
        {
            size = "Little";
        }
        else if (percent < 0.8f)
        {
            size = "Small";
        }
        else
        {
            size = "Middle";
        }

        Grid grid = gridManager.m_grids[x, y];

        BasePiece item = null;
        if (grid.getHighestPiece() != null)
        {
            item = grid.getHighestPiece();
            // The old piece returns to the pool and the special is created at its cell; the grid
            // is read again so the new piece is returned.
            TSingleton<PrefabPoolManager>.Singleton.DespawnObject(item.m_piece, PREFAB_TYPE.PIECE);
            SpecialPiece.createSpecialPiece(new Vector2(x, y), null, size);
            item = grid.getHighestPiece();
        }

        return item;
    }
}
