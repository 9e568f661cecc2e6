// Stand-in for the Cinema Director plug-in: CinemaActorEvent, a timeline event played on an actor.
using UnityEngine;

namespace CinemaDirector
{
    public abstract class CinemaActorEvent : TimelineItem
    {
        // The actor; when unset, the object the event sits under (its track) is the actor.
        public GameObject Actor;

        public abstract void Trigger(GameObject actor);

        internal override void Fire()
        {
            GameObject actor = Actor;
            if (actor == null && transform.parent != null)
            {
                actor = transform.parent.gameObject;
            }
            Trigger(actor);
        }
    }
}
