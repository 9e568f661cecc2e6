/*
 * Counts matches chained within a move, plays a rising combo sound, and on commit shows a good
 * image with a scale tween once the count exceeds 7. comboAnimations is static, so
 * ClearComboAnimations despawns images spawned by any instance, and isComboTween is true while
 * such a tween runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ClientCore
{
    public class ComboManager
    {

        /// <summary>
        /// Starts at -1, so the first addCombo(1) on a fresh manager yields 0, while resetCombo
        /// sets 0.
        /// </summary>
        int comboCount = -1;

        static List<GameObject> comboAnimations = new List<GameObject>();

		public bool isComboTween= false;

		IList<String> imageList = new List<String> (){
			"good"
		};

        public ComboManager()
        {
        }

        public void addCombo(int count)
        {
            if (GridManager.Instance().targetManager.isFinishTarget)
            {
                resetCombo();
                return;
            }
            comboCount += count;
            if (comboCount > 1)
            {
                // Sound ID is 15 plus comboCount - 1, capped at 6: comboCount 3 plays 17 and
                // anything above 7 plays 21.
                int combo_sound = comboCount <= 7 ? comboCount - 1 : 6;
                SoundManager.instance.PlayAudio(15 + combo_sound, 0f);
            }
        }

		public static void ClearComboAnimations()
		{
			for (int i = 0; i < comboAnimations.Count; ++i)
			{
				TSingleton<PrefabPoolManager>.Singleton.DespawnObject (comboAnimations[i], PREFAB_TYPE.TEXTURE);
			}
			comboAnimations.Clear ();
		}

        public void commitCombo()
        {
            // Skipped once the level target is finished. comboCount is zeroed before indexing
            // imageList, so the image is always the good entry at index 0.
            if (comboCount > 7 && !GridManager.Instance().targetManager.isFinishTarget)
            {
                int combo_sound = comboCount <= 8 ? comboCount + 95 : 103;
                comboCount = 0;
                float comboPositionZ = -8;//Image Position Z
				GameObject animation = TSingleton<PrefabPoolManager>.Singleton.SpawnObject(imageList[comboCount], PREFAB_TYPE.TEXTURE, 1);
                if (animation != null)
                {
                    comboAnimations.Add(animation);
					isComboTween = true;
					Vector3 TargetScale = new Vector3(1f, 1f, comboPositionZ);
					LeanTween.scale(animation, TargetScale, 0.967f).setEase(LeanTweenType.easeInQuad).setOnComplete(delegate()
                    {
						TSingleton<PrefabPoolManager>.Singleton.DespawnObject(animation, PREFAB_TYPE.TEXTURE);
                        comboAnimations.Remove(animation);
						isComboTween= false;
                    });

                    SoundManager.instance.PlayAudio(3, 0f);
                    resetCombo();
                }
            }
        }

        public int getCombo()
        {
            // Weekly levels with weekly_type 1 always report a combo of 1.
            if (GridManager.Instance().getLevelConfig().m_TargetType == TARGET_TYPE.WEEKLY && GridManager.Instance().getLevelConfig().getRawConfig().weekly_type == 1)
            {
                return 1;
            }

            return comboCount;
        }

        public void resetCombo()
        {
            comboCount = 0;
        }
    }
}
