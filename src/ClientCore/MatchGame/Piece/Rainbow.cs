/*
 * Colour bomb: a NormalPiece that, on its first crush, picks a colour, sends bomb events to every
 * piece of that colour, spins and scales up, and then finishes itself by calling onCrush a second
 * time. noEffect separates the two passes, and runningSpecialCount is raised for the duration of
 * each. After the disappear effect, pooled effects held by GoodsManager are cleared, the pieces it
 * lists get bomb and neighbour events, remaining plain pieces get an animator state, and reward
 * gold may fly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore.MatchGame.Piece
{
    public class Rainbow : NormalPiece
    {
        /// <summary>
        /// The colour this bomb clears; "none" means it is drawn at random when the crush happens.
        /// </summary>
        public string crushColor;
        private GameObject effect;
        private GameObject effectBg;
        GameObject effectEffect;

        /// <summary>
        /// The id parameter is stored through setType and read back into id, which also drives the
        /// energy formula in onCrush.
        /// </summary>
        public Rainbow(int _x, int _y, string color, int id = 10) : base (_x, _y, color)
        {
            name = "bomb";
            crushColor = "none";
            setType(id);
            pieceColor = "bomb";
            specialScore = Constants.score_special_bomb;
            createEffect();
            getGameObject().transform.name = "rainbow";
            this.id = this.Type();
            // Animator state 5 runs for 0.65 s, timed by a moveZ tween to z 0, and then state 7 is
            // set.
            m_piece.GetComponentInChildren<Animator>().SetInteger("State", 5);

            LeanTween.moveZ(m_piece, 0, 0.65f).setOnComplete(() => 
            {
                m_piece.GetComponentInChildren<Animator>().SetInteger("State", 7);
                
            });
            AddDic();
        }

        /// <summary>
        /// Registers each particle system under the bomb's cell, in the cell's list.
        /// </summary>
        void AddDic()
        {
            List<ParticleSystem> temp = new List<ParticleSystem>();
            ParticleSystem[] particles = m_piece.GetComponentsInChildren<ParticleSystem>();
            foreach (var item in particles)
            {
                // For the first particle of a cell with no entry, temp becomes the cell's list, so
                // every later particle goes through the first branch into that same list. If the
                // cell already had a list, every particle is appended to it.
                if (GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(x, y)))
                {
                    GridManager.Instance().createManager._dicParticle[new Vector2(x, y)].Add(item);
                }

                if(!GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(x, y)))
                {
                    temp.Add(item);
                    GridManager.Instance().createManager._dicParticle.Add(new Vector2(x, y), temp);
                }
            }
        }

        private void createEffect()
        {
        }

        private void createEffectBg()
        {
        }

        public override void onCrush(string origin)
        {
            if (isCrushing == false)
            {
                GridManager manager = GridManager.Instance();
                // Raised on each pass. The matching decrement is in the completion callback for
                // the first pass and in the else branch for the second.
                manager.runningSpecialCount += 1;

                if (noEffect == false)
                {
                    if (crushColor == "none")
                    {
                        // A random colour is drawn only when crushColor was not set before the
                        // crush.
                        crushColor = GridManager.Instance().pieceControl.getRandomType();
                    }
                    pieceColor = crushColor;
                    // With noEffect true, the onCrush call made from the completion callback takes
                    // the finishing branch.
                    noEffect = true;

                    string[] param = new string[2] { crushColor, crushColor };

                    List<Vector2> hitPositions = SendEvent.sendEventToSameColor(x, y, "Bomb", GridManager.Instance().m_grids[x, y].haveStream(), 0.2f, param);

                    // Energy grows with id; the default id 10 gives 25 + 10 * 3 = 55.
                    GridManager.instance.targetManager.addEnegry(25 + 10 * (id - 7));

                    LeanTween.scale(m_piece, new Vector3(1.4f, 1.4f, 1.4f), 0.4f).setEase(LeanTweenType.easeLinear);
                    LeanTween.scale(m_piece.GetComponentInChildren<ParticleScaler>().gameObject, new Vector3(0.18f, 0.18f, 0.18f), 0.4f).setEase(LeanTweenType.easeLinear);
                    m_piece.GetComponentInChildren<SpriteRenderer>().sortingOrder = 10;

                    //放慢旋转效果
                    Hashtable hash = iTween.Hash("time", hitPositions.Count * 0.11f + 1.2f, "easetype", iTween.EaseType.linear, "rotation", new Vector3(0f, 0f, hitPositions.Count * 540));
                    // The spin and its duration both scale with the number of hits: 5 hits give 5
                    // * 540 = 2700 degrees over 5 * 0.11 + 1.2 = 1.75 s.
                    iTween.RotateTo(m_piece, hash);

                    ParticleSystem[] _particle = m_piece.GetComponentsInChildren<ParticleSystem>(true);

                    // A moveZ tween to z 0 with the same duration as the spin acts as a timer. Its
                    // callback ends this pass's count and re-enters onCrush for the finishing
                    // branch.
                    LeanTween.moveZ(m_piece, 0, hitPositions.Count * 0.11f + 1.2f).setOnComplete(() =>
                    {
                        manager.runningSpecialCount -= 1;
                        onCrush(origin);
                        for (int i = 0; i < _particle.Length; i++)
                        {
                            LeanTween.scale(_particle[i].gameObject, Vector3.zero, 0f);
                        }

                        EffectManager.playBombDisppearEffect(Common.getPiecePosition(x, y) + new Vector3(0f, 0f, -0.1f), () =>
                        {
                            // dropLock is cleared only once the disappear effect has ended.
                            GridManager.Instance().dropLock = false;

                            SoundManager.instance.PlayAudio(26, 0);

                            // Pooled effects recorded in GoodsManager go back to the pool. Each
                            // recorded piece position then receives a bomb event in the bomb
                            // colour (param[1]), and its neighbours receive NormalAffect.
                            for (int i = 0; i < TSingleton<GoodsManager>.Singleton._effect.Count; i++)
                            {
                                if (TSingleton<GoodsManager>.Singleton._effect[i] != null)
                                {
                                    TSingleton<PrefabPoolManager>.Singleton.DespawnObject(TSingleton<GoodsManager>.Singleton._effect[i], PREFAB_TYPE.EFFECT);
                                }
                            }

                            for (int i = 0; i < TSingleton<GoodsManager>.Singleton._piece.Count; i++)
                            {
                                if (TSingleton<GoodsManager>.Singleton._piece[i] != null)
                                {
                                    SendEvent.sendEventToGrid(SendEvent.getGrid(new Vector2(TSingleton<GoodsManager>.Singleton._piece[i].x, TSingleton<GoodsManager>.Singleton._piece[i].y)), "Bomb", string.Empty, param[1], GridManager.Instance().m_grids[x, y].haveStream(), 0);
                                    SendEvent.sendEventToNeighbors(TSingleton<GoodsManager>.Singleton._piece[i].x, TSingleton<GoodsManager>.Singleton._piece[i].y, "NormalAffect");
                                }
                            }

                            for (int i = 0; i < Global.GRID_WIDTH; i++)
                            {
                                for (int j = 0; j < Global.GRID_HEIGHT; j++)
                                {
                                    // Animator state 4 is set on each middle piece that has an
                                    // Animator and whose pieceColor is not a special name. Cells
                                    // are null-checked because the whole GRID_WIDTH by GRID_HEIGHT
                                    // range is walked.
                                    if(GridManager.Instance().m_grids[i,j] != null && GridManager.Instance().m_grids[i, j].middlePiece != null && GridManager.Instance().m_grids[i, j].middlePiece.getGameObject().GetComponentInChildren<Animator>() != null && !Common.isStringASpecial(GridManager.Instance().m_grids[i, j].middlePiece.pieceColor))
                                    {
                                        GridManager.Instance().m_grids[i, j].middlePiece.getGameObject().GetComponentInChildren<Animator>().SetInteger("State", 4);
                                    }
                                }
                            }

                            // Gold is rewarded only when the level target is finished and
                            // ItemManager reports the rainbow finish.
                            if (gridManager.targetManager.isFinishTarget && TSingleton<ItemManager>.Singleton.isRainbowOver)
                            {
                                bool isAdd = true;
                                // One coin flight per reward unit, started 0.1 s apart through
                                // delayed zero-length tweens on the board; e.g. a reward of 3
                                // starts flights at 0, 0.1 and 0.2 s. isAdd is shared by every
                                // callback, so the first landing adds the whole reward once and
                                // updates the text.
                                for (int i = 0; i < TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_RewardRainbow; i++)
                                {
                                    float delay = 0.1f * i;

                                    LeanTween.moveZ(GameObject.Find("board"), 0, 0).setOnComplete(() =>
                                    {
                                        EffectManager.playGoldFlyingEffect(Common.getPiecePosition(x, y), GamePanelControl.instance.GoldImage.transform.position, () =>
                                        {
                                            if (isAdd)
                                            {
                                                isAdd = false;
                                                TSingleton<GoodsManager>.Singleton.levelRewardCount += TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_RewardRainbow;
                                                GamePanelControl.instance.rewardText.text = TSingleton<GoodsManager>.Singleton.levelRewardCount.ToString();
                                            }
                                        });
                                    }).delay = delay;
                                }
                            }
                        });
                    });
                }
                else
                {
                    // Finishing pass: base crush handling runs, the particles are hidden at once,
                    // and the count raised at the top of this call is released.
                    isCrushing = false;
                    base.onCrush(origin);
                    ParticleSystem[] _particle = m_piece.GetComponentsInChildren<ParticleSystem>(true);
                    for (int i = 0; i < _particle.Length; i++)
                    {
                        LeanTween.scale(_particle[i].gameObject, Vector3.zero, 0f);
                    }
                    GridManager.Instance().runningSpecialCount -= 1;
                }
            }
        }

        public override void refreshPiece()
        {
            // The effect object is destroyed and createEffect is called, which creates nothing.
            UnityEngine.Object.Destroy(effect);
            createEffect();
        }
    }
}
