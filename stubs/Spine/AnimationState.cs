// Stand-in for the Spine runtime's AnimationState (the Spine runtime can't be had here): it keeps the
// animation last set on each track; nothing is drawn.
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        private readonly Dictionary<int, string> _tracks = new Dictionary<int, string>();

        public void SetAnimation(int trackIndex, string animationName, bool loop)
        {
            _tracks[trackIndex] = animationName;
        }
    }
}
