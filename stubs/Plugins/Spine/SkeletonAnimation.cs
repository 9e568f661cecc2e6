// Stand-in for the Spine runtime: a skeleton animation component, recording the animation it is told to play.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        private Spine.AnimationState m_state;

        /// <summary>
        /// Each component, a copy made by Instantiate too, has its own state.
        /// </summary>
        public Spine.AnimationState state
        {
            get
            {
                if (m_state == null || !ReferenceEquals(m_state.owner, this))
                {
                    m_state = new Spine.AnimationState(this);
                }
                return m_state;
            }
        }
    }
}
