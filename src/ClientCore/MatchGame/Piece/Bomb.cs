/*
 * Implements a bomb piece whose id sets its blast strength. On its first crush it may fly an
 * energy effect that raises the rainbow meter and may pay out level gold. It then plays an effect
 * and sound sized by id and hits the board in rings that grow outward every few frames, ending
 * with sendEventToZD. The constructor plays an arrival animation and registers the piece's
 * particle systems under its cell in createManager's particle map.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ClientCore.MatchGame.Piece
{
    public class Bomb : NormalPiece
    {
        ExplosionRange _explosionRange;
        private uint timeId;
        List<Vector2> list = new List<Vector2>();

        public Bomb(int _x, int _y, string color) : base(_x, _y, color) {
            name				= "striped";
            specialScore		= Constants.score_special_striped;
            _explosionRange = (ExplosionRange)id;               

            m_piece.GetComponentInChildren<Animator>().SetInteger("State", 5);

            // State 6 is set only when the z move finishes, 0.65 seconds after state 5.
            LeanTween.moveZ(m_piece, 0f, 0.65f).setOnComplete(() =>
            {
                m_piece.GetComponentInChildren<Animator>().SetInteger("State", 6);
            });

            AddDic();
        }

        private void AddDic()
        {
            // The first particle system creates the list for this cell. Each later one is
            // appended, as are any from a piece already registered at the cell.
            ParticleSystem[] particle = m_piece.GetComponentsInChildren<ParticleSystem>();
            foreach(var v in particle)
            {
                if (GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(x, y)))
                {
                    List<ParticleSystem> temp = new List<ParticleSystem>();
                    temp.Add(v);
                    GridManager.Instance().createManager._dicParticle[new Vector2(x, y)].Add(temp[0]);
                }

                if (!GridManager.Instance().createManager._dicParticle.ContainsKey(new Vector2(x, y)))
                {
                    List<ParticleSystem> temp = new List<ParticleSystem>();
                    temp.Add(v);
                    GridManager.Instance().createManager._dicParticle.Add(new Vector2(x, y), temp);
                }
            }
        }

        public override void onCrush(string origin)
        {
            if (!isCrushing)
            {
                if (PlayerData.instance.IsJuiceActiveOpen)
                {
                    EffectManager.playFlyingEffect(Common.getPiecePosition(x, y), new Vector3(7.8f, -0.9f, 0f), "E_nengliang_huishou",null,obj=>
                    {

                    });
                }
                base.onCrush(origin);
                if (!noEffect)
                {
                    // The energy flight runs while the rainbow is not over. On its hit effect, ids
                    // 11 to 14 add 0.15, 0.25, 0.35 or 0.45 to rainbowCount and count one bomb
                    // use; any other id adds nothing.
                    if (!TSingleton<ItemManager>.Singleton.isRainbowOver)
                        EffectManager.playFlyingEffect(Common.getPiecePosition(x, y), GamePanelControl.instance.nengliangImage.transform.position, "E_nengliang_huishou", null, obj =>
                        {
                            EffectManager.playEndEffect(GamePanelControl.instance.nengliangImage.transform.position, "E_nengliang_huishou_hit", () =>
                            {
                                if (id == 12)
                                {
                                    TSingleton<ItemManager>.Singleton.rainbowCount += 0.25f;
                                    TSingleton<ItemManager>.Singleton.useBombCount += 1;
                                }
                                if (id == 13)
                                {
                                    TSingleton<ItemManager>.Singleton.rainbowCount += 0.35f;
                                    TSingleton<ItemManager>.Singleton.useBombCount += 1;
                                }
                                if (id == 14)
                                {
                                    TSingleton<ItemManager>.Singleton.rainbowCount += 0.45f;
                                    TSingleton<ItemManager>.Singleton.useBombCount += 1;
                                }
                                if (id == 11)
                                {
                                    TSingleton<ItemManager>.Singleton.rainbowCount += 0.15f;
                                    TSingleton<ItemManager>.Singleton.useBombCount += 1;
                                }
                            });
                        });
                    // Gold is paid only when the target is finished and the rainbow is over. The
                    // level's LevelGoldTable row gives the amount: the Little, Small, Middle or
                    // Large reward for ids 11 to 14.
                    if (gridManager.targetManager.isFinishTarget && TSingleton<ItemManager>.Singleton.isRainbowOver)
                    {
                        if (id == 11)
                        {
                            FinishGold((TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_RewardLittle));
                        }
                        if (id == 12)
                        {
                            FinishGold((TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_RewardSmall));
                        }
                        if (id == 13)
                        {
                            FinishGold((TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_RewardMiddle));
                        }
                        if (id == 14)
                        {
                            FinishGold((TSingleton<TableDB>.Singleton.LevelGoldTable[GridManager.Instance().getLevelConfig().getIntLevelName()].m_RewardLarge));
                        }

                    }
                    // The effect size is id minus 10 and the sound index is 29 plus id minus 11,
                    // so id 13 gives size 3 and sound 31.
                    EffectManager.playStripedEffect(Common.getPiecePosition(x, y), true, id - 10);
                    SoundManager.instance.PlayAudio(29 + (id - 11), 0f);
                    // The radius equals id minus 10, so id 11 gives 1 and id 14 gives 4.
                    int explosionRadius = 2 + id - 12;
                    // Ring 1 is always hit first; expandRings() then adds the outer rings six frames
                    // later.
                    list = SendEvent.sendEventToRoundEx(x, y, 1, "Striped", string.Empty, GridManager.Instance().m_grids[x, y].haveStream());

                    FrameScheduler.instance.add(6, () =>
                    {
                        expandRings(explosionRadius);

                        // expandRings handles only radii 2 to 4, so radius 1 sends its final
                        // sendEventToZD here, six frames after ring 1.
                        if (explosionRadius == 1)
                        {
                            SendEvent.sendEventToZD(x, y, explosionRadius, "Striped", string.Empty, false);
                        }

                    });

                    RoundShakeManager.instance.StartShake(y, x, explosionRadius);
                    
                    // Energy is 25 plus 10 for each id step above 12, so id 11 adds 15 and id 14
                    // adds 45.
                    GridManager.instance.targetManager.addEnegry(25+10*(id-12));
                }
            }
        }

        void FinishGold(int count)
        {
            // This flag is shared by every coin callback, so only the first coin to land adds the
            // whole count and updates the reward text.
            bool isAdd = true;


            for (int i = 0; i < count; i++)
            {
                float delay = 0.1f * i;

                // A zero-length z move on the board object staggers the flights, with its delay
                // set to 0.1 seconds per coin. A count of 5 launches coins at 0 to 0.4 seconds. A
                // count of 0 launches nothing and adds nothing.
                LeanTween.moveZ((GameObject.Find("board")), 0f, 0f).setOnComplete(() =>
                {
                    EffectManager.playGoldFlyingEffect(Common.getPiecePosition(x, y), GamePanelControl.instance.GoldImage.transform.position, () =>
                    {
                        if (isAdd)
                        {
                            isAdd = false;
                            TSingleton<GoodsManager>.Singleton.levelRewardCount+=count;
                            GamePanelControl.instance.rewardText.text = TSingleton<GoodsManager>.Singleton.levelRewardCount.ToString();
                        }
                    });
                }).delay = delay;

            }
        }

        /// <summary>
        /// This empty override and the one for setEffectActive keep the NormalPiece versions from
        /// running for a bomb.
        /// </summary>
        public override void refreshPiece()
        {
            
        }
        
        public override void setEffectActive(bool active)
        {
            
        }

        void expandRings(int radius)
        {
            // Ring 1 has already been hit by onCrush. Radius 2 hits ring 2 at once and sends the
            // final sendEventToZD six frames later.
            if(radius == 2)
            {
                list = SendEvent.sendEventToRoundEx(x, y, radius, "Striped", string.Empty, GridManager.Instance().m_grids[x, y].haveStream());

                FrameScheduler.instance.add(6, () =>
                {
                    SendEvent.sendEventToZD(x, y, radius, "Striped", string.Empty, false);
                });
            }
            if(radius == 3)
            {
                // Radius 3 hits ring 2 now and ring 3 after six frames, then sends sendEventToZD
                // six frames after that.
                list = SendEvent.sendEventToRoundEx(x, y, radius - 1, "Striped", string.Empty, GridManager.Instance().m_grids[x, y].haveStream());

                FrameScheduler.instance.add(6, () =>
                {
                    list = SendEvent.sendEventToRoundEx(x, y, radius, "Striped", string.Empty, GridManager.Instance().m_grids[x, y].haveStream());

                    FrameScheduler.instance.add(6, () =>
                    {
                        SendEvent.sendEventToZD(x, y, radius, "Striped", string.Empty, false);
                    });
                });
            }
            if(radius == 4)
            {
                // Radius 4 uses shorter gaps: ring 2 now, ring 3 after four frames and ring 4
                // after four more, then sendEventToZD after six. Counting the six frames before
                // this call, ring 4 lands fourteen frames after ring 1.
                list = SendEvent.sendEventToRoundEx(x, y, radius-2, "Striped", string.Empty, GridManager.Instance().m_grids[x, y].haveStream());

                FrameScheduler.instance.add(4, () =>
                {
                    list = SendEvent.sendEventToRoundEx(x, y, radius - 1, "Striped", string.Empty, GridManager.Instance().m_grids[x, y].haveStream());

                    FrameScheduler.instance.add(4, () =>
                    {
                        list = SendEvent.sendEventToRoundEx(x, y, radius, "Striped", string.Empty, GridManager.Instance().m_grids[x, y].haveStream());

                        FrameScheduler.instance.add(6, () =>
                        {
                            SendEvent.sendEventToZD(x, y, radius, "Striped", string.Empty, false);
                        });
                    });
                });
            }
        }
    }
}
