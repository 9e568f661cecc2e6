/*
 * Base class whose virtual hooks do nothing or return 0 or false, so a subclass overrides only the
 * callbacks it needs; by default there is no score and neither the level nor the week counts as
 * finished.
 */
namespace ClientCore
{
    /// <summary>
    /// 一周比赛
    /// </summary>
    public class WeeklyMatchBase
    {
        public WeeklyMatchBase()
        {
        }

        public virtual void afterGameInit()
        {
        }

        public virtual int getScore()
        {
            return 0;
        }

        public virtual bool isLevelFinish()
        {
            return false;
        }

        public virtual bool isWeeklyFinish()
        {
            return false;
        }

        public virtual void onIdleState()
        {
        }

        public virtual void onTargetFinished()
        {
        }
    }
}
