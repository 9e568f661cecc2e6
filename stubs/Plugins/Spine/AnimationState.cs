// Stand-in for the Spine runtime: the animation state, recording what each track plays.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        internal readonly object owner;
        private readonly Dictionary<int, string> tracks = new Dictionary<int, string>();

        internal AnimationState(object owner)
        {
            this.owner = owner;
        }

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            tracks[trackIndex] = animationName;
        }

    }
}
