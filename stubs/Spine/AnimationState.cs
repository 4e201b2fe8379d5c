// Stand-in for the Spine runtime's AnimationState and TrackEntry (namespace Spine), so the game's
// scripts build and run without the Spine library. Written from how the game's scripts call it.
//
// What it does: animations play on numbered tracks. Update(delta) advances the current entry of
// each track by delta * TimeScale * entry.TimeScale and raises, in time order:
//   - Event for each named event whose time is crossed (every loop for a looping entry);
//   - Complete at the end of each loop (once, at its end, for a non-looping entry, which then holds
//     its last pose and stays the current entry);
//   - when an entry queued with AddAnimation is due: End for the entry it replaces, Start for it.
// SetAnimation raises End for the replaced entry (its queued entries are dropped without events)
// and Start for the new one; ClearTrack/ClearTracks raise End. Listeners of the entry run before
// the listeners of the state. Events raised while listeners run (e.g. a Complete listener calling
// SetAnimation) are queued and raised right after, in order, so listeners never nest.
// AddAnimation's delay: > 0 is the seconds after the previous entry starts; <= 0 is added to the
// previous entry's end (for a looping one, the end of the loop it is in).
// An animation name the skeleton data doesn't list is an error (ArgumentException naming it).
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        /// <summary>Caps the loops counted in one update (a very short looping animation under a long step).</summary>
        private const int MaxLoopsPerUpdate = 1000;

        private readonly List<TrackEntry> tracks = new List<TrackEntry>();
        private readonly Queue<(TrackEntry entry, EventType type, Event e)> queue = new Queue<(TrackEntry, EventType, Event)>();
        private bool draining;

        public AnimationState(SkeletonData data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public SkeletonData Data { get; }

        /// <summary>Multiplies the time every track advances by.</summary>
        public float TimeScale { get; set; } = 1f;

        public event TrackEntryDelegate Start;
        public event TrackEntryDelegate End;
        public event TrackEntryDelegate Complete;
        public event TrackEntryEventDelegate Event;

        /// <summary>The entry playing on the track, or null.</summary>
        public TrackEntry GetCurrent(int trackIndex)
        {
            if (trackIndex < 0 || trackIndex >= tracks.Count) return null;
            return tracks[trackIndex];
        }

        /// <summary>Plays the named animation on the track now, replacing what plays there.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            CheckTrack(trackIndex);
            Animation animation = Data.GetAnimationOrThrow(animationName);
            var entry = new TrackEntry(this, trackIndex, animation, loop);
            TrackEntry current = GetCurrent(trackIndex);
            if (current != null)
            {
                current.next = null; // queued entries after it never start
                Enqueue(current, EventType.End, null);
            }
            SetCurrent(trackIndex, entry);
            Drain();
            return entry;
        }

        /// <summary>Queues the named animation to play on the track after the entries already there.</summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            CheckTrack(trackIndex);
            Animation animation = Data.GetAnimationOrThrow(animationName);
            var entry = new TrackEntry(this, trackIndex, animation, loop);
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                // Nothing plays: it becomes the current entry, waiting out a positive delay.
                entry.waitRemaining = Math.Max(0f, delay);
                entry.Delay = entry.waitRemaining;
                SetCurrent(trackIndex, entry);
                Drain();
                return entry;
            }
            while (last.next != null) last = last.next;
            float startAt;
            if (delay > 0)
            {
                startAt = delay;
            }
            else
            {
                float duration = last.animation.duration;
                if (last.Loop && duration > 0)
                    startAt = duration * (1 + (float)Math.Floor(last.TrackTime / duration)) + delay;
                else
                    startAt = Math.Max(duration, last.TrackTime) + delay;
            }
            entry.Delay = Math.Max(0f, startAt);
            last.next = entry;
            return entry;
        }

        /// <summary>Stops the track: End for its entry; queued entries are dropped.</summary>
        public void ClearTrack(int trackIndex)
        {
            TrackEntry current = GetCurrent(trackIndex);
            if (current == null) return;
            current.next = null;
            tracks[trackIndex] = null;
            Enqueue(current, EventType.End, null);
            Drain();
        }

        public void ClearTracks()
        {
            bool wasDraining = draining;
            draining = true;
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
            tracks.Clear();
            draining = wasDraining;
            Drain();
        }

        /// <summary>Advances every track by delta seconds (times TimeScale) and raises the events crossed.</summary>
        public void Update(float delta)
        {
            if (delta < 0 || float.IsNaN(delta)) delta = 0;
            delta *= TimeScale;
            bool wasDraining = draining;
            draining = true;
            for (int i = 0; i < tracks.Count; i++) UpdateTrack(i, delta);
            draining = wasDraining;
            Drain();
        }

        private void UpdateTrack(int trackIndex, float delta)
        {
            // Each pass handles the current entry; a queued entry that comes due takes the rest of delta.
            for (int guard = 0; guard < 10000; guard++)
            {
                TrackEntry entry = tracks[trackIndex];
                if (entry == null) return;
                if (entry.waitRemaining > 0)
                {
                    entry.waitRemaining -= delta;
                    if (entry.waitRemaining > 0) return;
                    delta = -entry.waitRemaining;
                    entry.waitRemaining = 0;
                }
                float step = delta * entry.TimeScale;
                TrackEntry next = entry.next;
                if (next != null && entry.TrackTime + step >= next.Delay)
                {
                    float toSwitch = Math.Max(0f, next.Delay - entry.TrackTime);
                    Advance(entry, toSwitch);
                    float used = entry.TimeScale > 0 ? toSwitch / entry.TimeScale : 0f;
                    delta = Math.Max(0f, delta - used);
                    entry.next = null;
                    Enqueue(entry, EventType.End, null);
                    SetCurrent(trackIndex, next);
                    continue;
                }
                Advance(entry, step);
                return;
            }
        }

        /// <summary>Moves the entry's time on by step and queues the events and completions crossed.</summary>
        private void Advance(TrackEntry entry, float step)
        {
            float from = entry.TrackTime;
            float to = from + Math.Max(0f, step);
            entry.TrackTime = to;
            Animation animation = entry.animation;
            float duration = animation.duration;
            IReadOnlyList<EventKey> keys = animation.EventKeys;

            if (!entry.Loop || duration <= 0)
            {
                // Played once: events in [from, to) up to the end, then Complete once at the end.
                bool wasComplete = entry.completedOnce;
                bool reachesEnd = !wasComplete && to >= duration;
                foreach (EventKey key in keys)
                {
                    bool atEnd = key.Time >= duration;
                    if (atEnd ? reachesEnd : key.Time >= from && key.Time < to)
                        Enqueue(entry, EventType.Event, new Event(key.Time, key.Data));
                }
                if (reachesEnd)
                {
                    entry.completedOnce = true;
                    Enqueue(entry, EventType.Complete, null);
                }
                return;
            }

            // Looping: each loop k spans [k*duration, (k+1)*duration).
            long firstLoop = (long)Math.Floor(from / duration);
            long lastLoop = (long)Math.Floor(to / duration);
            if (lastLoop - firstLoop > MaxLoopsPerUpdate) firstLoop = lastLoop - MaxLoopsPerUpdate;
            for (long k = firstLoop; k <= lastLoop; k++)
            {
                double loopStart = k * (double)duration;
                foreach (EventKey key in keys)
                {
                    double at = loopStart + key.Time;
                    if (key.Time >= duration) at = loopStart + duration; // an event keyed at the very end
                    if (at >= from && at < to) Enqueue(entry, EventType.Event, new Event(key.Time, key.Data));
                }
                double loopEnd = loopStart + duration;
                if (loopEnd > from && loopEnd <= to)
                    Enqueue(entry, EventType.Complete, null);
            }
        }

        private void SetCurrent(int trackIndex, TrackEntry entry)
        {
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = entry;
            entry.TrackTime = 0;
            Enqueue(entry, EventType.Start, null);
        }

        private static void CheckTrack(int trackIndex)
        {
            if (trackIndex < 0) throw new ArgumentOutOfRangeException(nameof(trackIndex), "Track index must be >= 0.");
        }

        private void Enqueue(TrackEntry entry, EventType type, Event e) => queue.Enqueue((entry, type, e));

        private void Drain()
        {
            if (draining) return;
            draining = true;
            try
            {
                while (queue.Count > 0)
                {
                    var (entry, type, e) = queue.Dequeue();
                    switch (type)
                    {
                        case EventType.Start:
                            entry.RaiseStart();
                            Start?.Invoke(entry);
                            break;
                        case EventType.End:
                            entry.RaiseEnd();
                            End?.Invoke(entry);
                            break;
                        case EventType.Complete:
                            entry.RaiseComplete();
                            Complete?.Invoke(entry);
                            break;
                        case EventType.Event:
                            entry.RaiseEvent(e);
                            Event?.Invoke(entry, e);
                            break;
                    }
                }
            }
            finally
            {
                draining = false;
                if (queue.Count > 0) queue.Clear(); // a listener threw: drop the rest rather than raise them later
            }
        }

        private enum EventType { Start, End, Complete, Event }
    }

    /// <summary>One animation played (or queued) on a track.</summary>
    public class TrackEntry
    {
        // The game's scripts read both trackEntry.Animation.Name and trackEntry.animation.name.
        public readonly Animation animation;
        internal TrackEntry next;
        internal float waitRemaining;
        internal bool completedOnce;

        internal TrackEntry(AnimationState state, int trackIndex, Animation animation, bool loop)
        {
            State = state;
            TrackIndex = trackIndex;
            this.animation = animation;
            Loop = loop;
        }

        internal AnimationState State { get; }
        public Animation Animation => animation;
        public int TrackIndex { get; }
        public bool Loop { get; set; }
        /// <summary>Multiplies the time this entry advances by.</summary>
        public float TimeScale { get; set; } = 1f;
        /// <summary>Seconds this entry has played (keeps growing while a finished non-looping entry holds).</summary>
        public float TrackTime { get; set; }
        /// <summary>For a queued entry, the previous entry's time at which it starts.</summary>
        public float Delay { get; internal set; }
        /// <summary>The entry queued to play after this one, or null.</summary>
        public TrackEntry Next => next;
        /// <summary>True once the entry has played to the end of its animation at least once.</summary>
        public bool IsComplete => animation.duration <= 0 ? completedOnce : TrackTime >= animation.duration;

        public event AnimationState.TrackEntryDelegate Start;
        public event AnimationState.TrackEntryDelegate End;
        public event AnimationState.TrackEntryDelegate Complete;
        public event AnimationState.TrackEntryEventDelegate Event;

        internal void RaiseStart() => Start?.Invoke(this);
        internal void RaiseEnd() => End?.Invoke(this);
        internal void RaiseComplete() => Complete?.Invoke(this);
        internal void RaiseEvent(Event e) => Event?.Invoke(this, e);

        public override string ToString() => animation.name;
    }
}
