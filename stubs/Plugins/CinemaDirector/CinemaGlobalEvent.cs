// Stand-in for the Cinema Director plug-in: CinemaGlobalEvent, a timeline event that acts on no particular actor.
namespace CinemaDirector
{
    public abstract class CinemaGlobalEvent : TimelineItem
    {
        public abstract void Trigger();

        internal override void Fire()
        {
            Trigger();
        }
    }
}
