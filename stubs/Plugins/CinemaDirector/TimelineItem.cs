// Stand-in for the Cinema Director plug-in: TimelineItem, an item on a cutscene's timeline with its fire time.
using UnityEngine;

namespace CinemaDirector
{
    public abstract class TimelineItem : MonoBehaviour
    {
        // Seconds into the cutscene at which the item fires.
        [SerializeField]
        protected float firetime;

        public float Firetime
        {
            get { return firetime; }
            set { firetime = value; }
        }

        // Called once when its cutscene starts playing from the beginning.
        public virtual void Initialize()
        {
        }

        internal abstract void Fire();
    }
}
