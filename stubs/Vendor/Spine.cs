// Stand-in for the Spine runtime (Spine, Spine.Unity): records which animation plays on each track and reports when a non-looping one ends.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class Animation
    {
        public Animation(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }

    public class TrackEntry
    {
        public TrackEntry(Animation animation)
        {
            Animation = animation;
        }

        public Animation Animation { get; private set; }
    }

    public class AnimationState
    {
        /// <summary>Length of every animation: the stand-in has no skeleton data to time them by.</summary>
        private const float Duration = 1f;

        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        public event TrackEntryDelegate Complete;

        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(new Animation(animationName));
            tracks[trackIndex] = entry;
            if (!loop)
            {
                EngineLoop.After(Duration, false, () =>
                {
                    if (GetCurrent(trackIndex) == entry && Complete != null)
                    {
                        Complete(entry);
                    }
                });
            }
            return entry;
        }

        /// <summary>The entry playing on that track, or null.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            return tracks.TryGetValue(trackIndex, out entry) ? entry : null;
        }
    }
}

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
    }

    public class SkeletonGraphic : Graphic
    {
        /// <summary>Kept outside the component so a clone (Instantiate copies fields) gets its own state.</summary>
        private static readonly ConditionalWeakTable<SkeletonGraphic, AnimationState> states = new ConditionalWeakTable<SkeletonGraphic, AnimationState>();

        public AnimationState AnimationState { get { return states.GetValue(this, g => new AnimationState()); } }

        /// <summary>The skeleton only shapes what is drawn; Initialize(true) starts its fresh state.</summary>
        public void SetSkeletonDataAsset(SkeletonDataAsset asset)
        {
        }

        /// <summary>With overwrite, starts a fresh AnimationState (no tracks, no listeners), as Spine does.</summary>
        public void Initialize(bool overwrite)
        {
            if (overwrite)
            {
                states.AddOrUpdate(this, new AnimationState());
            }
        }
    }
}
