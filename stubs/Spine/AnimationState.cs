// Stands in for the Spine runtime (namespace Spine): AnimationState with tracks and queues, TrackEntry,
// Animation, Event, Skeleton/Skin. Animations are names with a duration and timed events, nothing drawn.
using System;
using System.Collections.Generic;

namespace Spine
{
    public delegate void TrackEntryDelegate(TrackEntry trackEntry);
    public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

    public class Animation
    {
        public string name;
        public float duration;
        internal List<Event> events = new List<Event>();

        public override string ToString()
        {
            return name;
        }
    }

    public class Event
    {
        public string name;
        public float Time;

        public override string ToString()
        {
            return name;
        }
    }

    public class Skin
    {
        public string Name;
    }

    public class Skeleton
    {
        public bool FlipX;
        public Skin Skin;

        public void SetSkin(string skinName)
        {
            // This stub makes a new skin with the given name and never looks it up. Spine's
            // SetSkin throws when the skeleton data has no skin of that name.
            Skin = new Skin { Name = skinName };
        }
    }

    public class TrackEntry
    {
        public Animation animation;
        public bool loop;
        public float delay, trackTime, mixDuration;
        internal TrackEntry next;
        internal bool completed;

        public float MixDuration
        {
            get { return mixDuration; }
            set { mixDuration = value; }
        }

        public override string ToString()
        {
            return animation.name;
        }
    }

    public class AnimationState
    {
        internal Spine.Unity.SkeletonDataAsset data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        /// <summary>
        /// These are the only two events here. Spine's AnimationState also raises Start, Interrupt,
        /// End and Dispose, and none of those fire in this stub.
        /// </summary>
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        // Replaces what the track plays and drops its queue.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            var entry = new TrackEntry { animation = Spine.Unity.SkeletonDataAsset.Find(data, animationName), loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        // Queues an animation after the track's last entry; a delay <= 0 counts from that entry's end.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var last = GetCurrent(trackIndex);
            if (last == null)
            {
                var first = SetAnimation(trackIndex, animationName, loop);
                first.delay = delay;
                return first;
            }
            while (last.next != null) last = last.next;
            var entry = new TrackEntry { animation = Spine.Unity.SkeletonDataAsset.Find(data, animationName), loop = loop, delay = delay };
            // Unlike Spine, no mix time is subtracted here. For example, a non-looping last entry
            // with a duration of 2 and a delay of 0 gives a queued delay of 2, so the new entry
            // starts exactly at the end.
            if (delay <= 0)
            {
                float d = last.animation.duration;
                entry.delay += last.loop && d > 0 ? d * (1 + (int)(last.trackTime / d)) : Math.Max(d, last.trackTime);
            }
            last.next = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        // Advances every track: events at their time, Complete at each pass end, then the queue moves on.
        public void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                float dt = delta;
                var entry = tracks[i];
                while (entry != null)
                {
                    if (entry.delay > 0)
                    {
                        float wait = Math.Min(entry.delay, dt);
                        entry.delay -= wait;
                        dt -= wait;
                        if (entry.delay > 0) break;
                    }
                    float to = entry.trackTime + dt;
                    if (!Advance(i, entry, to)) break;
                    var next = entry.next;
                    if (next == null || to < next.delay) break;
                    dt = to - next.delay;
                    next.delay = 0;
                    tracks[i] = entry = next;
                }
            }
        }

        // Moves the entry to track time 'to'; false when a listener replaced it.
        private bool Advance(int track, TrackEntry entry, float to)
        {
            float from = entry.trackTime, d = entry.animation.duration;
            entry.trackTime = to;
            for (int pass = entry.loop && d > 0 ? (int)(from / d) : 0; entry.loop ? pass * d <= to : pass == 0; pass++)
            {
                foreach (var e in entry.animation.events.ToArray())
                {
                    float at = pass * d + e.Time;
                    if (at >= from && at < to && e.Time <= d)
                    {
                        Event?.Invoke(entry, e);
                        if (tracks[track] != entry) return false;
                    }
                }
                float end = (pass + 1) * d;
                bool done = entry.loop ? from < end && end <= to : !entry.completed && to >= d;
                if (done)
                {
                    entry.completed = true;
                    Complete?.Invoke(entry);
                    if (tracks[track] != entry) return false;
                }
                if (d <= 0) break;
            }
            return true;
        }
    }
}
