// Stand-in for the Spine runtime (namespace Spine): skeleton data with named animations of a given
// length, and an AnimationState that raises Start when an animation is set and Complete when its
// length has passed (each loop for a looping one). No bones are posed.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class ExposedList<T>
    {
        public T[] Items = new T[0];
        public int Count;

        public void Add(T item)
        {
            // Items grows by exactly one slot on each Add, so here its length always equals Count.
            // Spine's ExposedList keeps spare capacity, so there Items.Length can exceed Count.
            Array.Resize(ref Items, Count + 1);
            Items[Count++] = item;
        }
    }

    public class Animation
    {
        private readonly string _name;
        private readonly float _duration;

        public Animation(string name, float duration)
        {
            _name = name;
            _duration = duration;
        }

        public string Name
        {
            get { return _name; }
        }

        public float Duration
        {
            get { return _duration; }
        }

        public override string ToString()
        {
            return _name;
        }
    }

    public class SkeletonData
    {
        private readonly ExposedList<Animation> _animations = new ExposedList<Animation>();

        public ExposedList<Animation> Animations
        {
            get { return _animations; }
        }

        public Animation FindAnimation(string animationName)
        {
            for (int i = 0; i < _animations.Count; i++)
            {
                if (_animations.Items[i].Name == animationName)
                    return _animations.Items[i];
            }
            return null;
        }
    }

    public class Skeleton
    {
        private readonly SkeletonData _data;

        public Skeleton(SkeletonData data)
        {
            _data = data;
        }

        public SkeletonData Data
        {
            get { return _data; }
        }
    }

    public class TrackEntry
    {
        // Kept in double, so n frames of 1/60 s reach n/60 s.
        internal double trackTime;
        internal double trackLast = -1;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
            TimeScale = 1f;
        }

        public int TrackIndex { get; private set; }
        public Animation Animation { get; private set; }
        public bool Loop { get; set; }
        public float TimeScale { get; set; }

        public event AnimationState.TrackEntryDelegate Start;
        public event AnimationState.TrackEntryDelegate Complete;

        internal void OnStart()
        {
            if (null != Start)
                Start(this);
        }

        internal void OnComplete()
        {
            if (null != Complete)
                Complete(this);
        }

        public override string ToString()
        {
            return Animation.Name;
        }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private static readonly Animation EmptyAnimation = new Animation("<empty>", 0f);

        private readonly SkeletonData _data;
        private readonly List<TrackEntry> _tracks = new List<TrackEntry>();

        /// <summary>The object this state was made for (a copied component makes its own).</summary>
        internal readonly object owner;

        internal AnimationState(SkeletonData data, object owner)
        {
            _data = data;
            this.owner = owner;
        }

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate Complete;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = _data.FindAnimation(animationName);
            if (null == animation)
                throw new ArgumentException("Animation not found: " + animationName, "animationName");
            return SetAnimation(trackIndex, animation, loop);
        }

        public TrackEntry SetAnimation(int trackIndex, Animation animation, bool loop)
        {
            if (null == animation)
                throw new ArgumentNullException("animation", "animation cannot be null.");
            while (_tracks.Count <= trackIndex)
                _tracks.Add(null);
            TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
            _tracks[trackIndex] = entry;
            entry.OnStart();
            if (null != Start)
                Start(entry);
            return entry;
        }

        /// <summary>Sets an animation of no length; it completes on the next update.</summary>
        public TrackEntry SetEmptyAnimation(int trackIndex, float mixDuration)
        {
            // This stub ignores mixDuration: the track switches at once to a zero-length animation
            // with no mixing. Spine instead mixes the current animation out to the setup pose over
            // mixDuration.
            return SetAnimation(trackIndex, EmptyAnimation, false);
        }

        /// <summary>Advances every track by delta seconds and raises Complete where an animation ends.</summary>
        public void Update(float delta)
        {
            for (int i = 0; i < _tracks.Count; i++)
            {
                TrackEntry entry = _tracks[i];
                if (null == entry)
                    continue;
                double last = entry.trackTime;
                entry.trackTime += delta * entry.TimeScale;
                double time = entry.trackTime;
                double duration = entry.Animation.Duration;
                bool complete;
                if (entry.Loop)
                    complete = duration <= 0 || (int)(time / duration) > (int)(Math.Max(last, 0) / duration);
                else
                    complete = time >= duration && entry.trackLast < duration;
                entry.trackLast = time;
                if (!complete)
                    continue;
                entry.OnComplete();
                if (null != Complete)
                    Complete(entry);
            }
        }
    }
}
