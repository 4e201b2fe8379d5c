// Stand-in for the Spine runtime (namespace Spine): the skeleton data, animations, skins and
// events the game's scripts use, so they build and run without the Spine library.
// Written from how the game's scripts call it; only the members they use (plus what the start
// needs to describe the art), no more.
//
// Skeleton data is art. Its blank placeholder is the list of the skeleton's animations (name,
// duration, and the named events at their times) and the names of its skins; it is built by the
// start's scene building through Spine.Unity.SkeletonDataAsset.Placeholder(...).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    /// <summary>The data of one skeleton: its animations, skins and event names.</summary>
    public class SkeletonData
    {
        /// <summary>Name of the default skin every skeleton has.</summary>
        public const string DefaultSkinName = "default";

        private readonly List<Animation> animations = new List<Animation>();
        private readonly List<Skin> skins = new List<Skin>();
        private readonly Dictionary<string, EventData> events = new Dictionary<string, EventData>();

        public SkeletonData(string name)
        {
            Name = name ?? "";
            skins.Add(new Skin(DefaultSkinName));
        }

        public string Name { get; }
        public IReadOnlyList<Animation> Animations => animations;
        public IReadOnlyList<Skin> Skins => skins;
        public IReadOnlyCollection<EventData> Events => events.Values;
        public Skin DefaultSkin => skins[0];

        /// <summary>Adds (or replaces) an animation with its duration and its named events.</summary>
        public Animation AddAnimation(string name, float duration, IEnumerable<(string name, float time)> eventKeys)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("An animation needs a name.", nameof(name));
            if (duration < 0 || float.IsNaN(duration) || float.IsInfinity(duration))
                throw new ArgumentException("Animation '" + name + "' needs a duration >= 0, not " + duration + ".", nameof(duration));
            var keys = new List<EventKey>();
            if (eventKeys != null)
            {
                foreach (var (eventName, time) in eventKeys)
                {
                    if (string.IsNullOrEmpty(eventName)) throw new ArgumentException("An event of animation '" + name + "' needs a name.");
                    if (time < 0 || time > duration)
                        throw new ArgumentException("Event '" + eventName + "' of animation '" + name + "' is at " + time +
                                                    " s, outside the animation's 0.." + duration + " s.");
                    keys.Add(new EventKey(time, GetOrAddEventData(eventName)));
                }
            }
            keys.Sort((a, b) => a.Time.CompareTo(b.Time));
            animations.RemoveAll(a => a.Name == name);
            var animation = new Animation(name, duration, keys);
            animations.Add(animation);
            return animation;
        }

        public Skin AddSkin(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("A skin needs a name.", nameof(name));
            Skin skin = FindSkin(name);
            if (skin != null) return skin;
            skin = new Skin(name);
            skins.Add(skin);
            return skin;
        }

        public Animation FindAnimation(string animationName)
        {
            foreach (Animation a in animations)
                if (a.Name == animationName) return a;
            return null;
        }

        public Skin FindSkin(string skinName)
        {
            foreach (Skin s in skins)
                if (s.Name == skinName) return s;
            return null;
        }

        public EventData FindEvent(string eventName)
        {
            events.TryGetValue(eventName ?? "", out EventData data);
            return data;
        }

        private EventData GetOrAddEventData(string eventName)
        {
            if (!events.TryGetValue(eventName, out EventData data))
            {
                data = new EventData(eventName);
                events.Add(eventName, data);
            }
            return data;
        }

        /// <summary>The animation by name; an unknown name is an error naming the skeleton and its animations.</summary>
        internal Animation GetAnimationOrThrow(string animationName)
        {
            Animation animation = FindAnimation(animationName);
            if (animation == null)
                throw new ArgumentException("Animation not found: '" + animationName + "' in skeleton '" + Name +
                                            "' (its placeholder lists: " + string.Join(", ", animations.Select(a => a.Name)) + ").",
                                            nameof(animationName));
            return animation;
        }

        public override string ToString() => Name;
    }

    /// <summary>One animation: a name, a duration in seconds, and named events at their times.</summary>
    public class Animation
    {
        // Lower-case fields alongside the properties: the game's scripts read both spellings.
        public readonly string name;
        public readonly float duration;
        private readonly List<EventKey> eventKeys;

        internal Animation(string name, float duration, List<EventKey> eventKeys)
        {
            this.name = name;
            this.duration = duration;
            this.eventKeys = eventKeys;
        }

        public string Name => name;
        public float Duration => duration;

        /// <summary>The events keyed in this animation, ordered by time.</summary>
        internal IReadOnlyList<EventKey> EventKeys => eventKeys;

        public override string ToString() => name;
    }

    internal readonly struct EventKey
    {
        public EventKey(float time, EventData data) { Time = time; Data = data; }
        public float Time { get; }
        public EventData Data { get; }
    }

    /// <summary>The setup data of a named event.</summary>
    public class EventData
    {
        public readonly string name;
        public EventData(string name) { this.name = name; }
        public string Name => name;
        public override string ToString() => name;
    }

    /// <summary>A named event fired by an animation at its time.</summary>
    public class Event
    {
        public readonly EventData data;
        public Event(float time, EventData data)
        {
            Time = time;
            this.data = data ?? throw new ArgumentNullException(nameof(data));
        }
        public EventData Data => data;
        /// <summary>The event's time within its animation, in seconds.</summary>
        public float Time { get; }
        public override string ToString() => data.name;
    }

    /// <summary>A named skin of a skeleton.</summary>
    public class Skin
    {
        public readonly string name;
        public Skin(string name) { this.name = name; }
        public string Name => name;
        public override string ToString() => name;
    }

    /// <summary>A skeleton built from its data; keeps the skin that is shown.</summary>
    public class Skeleton
    {
        public Skeleton(SkeletonData data)
        {
            Data = data ?? throw new ArgumentNullException(nameof(data));
            Skin = data.DefaultSkin;
        }

        public SkeletonData Data { get; }

        /// <summary>The skin shown.</summary>
        public Skin Skin { get; private set; }

        /// <summary>Shows the named skin; a skin the skeleton's data doesn't list is an error.</summary>
        public void SetSkin(string skinName)
        {
            Skin skin = Data.FindSkin(skinName);
            if (skin == null)
                throw new ArgumentException("Skin not found: '" + skinName + "' in skeleton '" + Data.Name +
                                            "' (its placeholder lists: " + string.Join(", ", Data.Skins.Select(s => s.Name)) + ").",
                                            nameof(skinName));
            Skin = skin;
        }

        public override string ToString() => Data.Name;
    }
}
