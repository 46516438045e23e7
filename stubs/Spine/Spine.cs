// Stand-in for the Spine runtime (Spine, Spine.Unity): no skeleton is drawn. An AnimationState plays
// animations by name over time and raises Start, Event and Complete, with each animation's length and
// event times read from the placeholder skeleton data in Resources (Spine/SkeletonData). Skins are names.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public float Duration { get; }
        internal readonly List<(string name, float time)> events;
        internal Animation(string name, float duration, List<(string, float)> events) { Name = name; Duration = duration; this.events = events; }
    }

    public class EventData
    {
        public string Name { get; }
        public EventData(string name) { Name = name; }
    }

    public class Event
    {
        public EventData Data { get; }
        public float Time { get; }
        public Event(float time, EventData data) { Time = time; Data = data; }
    }

    public class TrackEntry
    {
        public Animation Animation { get; internal set; }
        public bool Loop { get; set; }
        public int TrackIndex { get; internal set; }
        public float TrackTime { get; internal set; }
        public float TimeScale { get; set; } = 1f;
    }

    public class Skeleton
    {
        public string Skin { get; private set; }
        /// <summary>
        /// Any name is accepted and only stored; the real Skeleton throws when the skin is not
        /// found.
        /// </summary>
        public void SetSkin(string skinName) { Skin = skinName; }
        /// <summary>
        /// Both setup-pose calls do nothing here; the real ones reset the skeleton's bones and
        /// slots to the setup pose.
        /// </summary>
        public void SetSlotsToSetupPose() { }
        public void SetToSetupPose() { }
    }

    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);
        public event TrackEntryDelegate Start, Complete, End, Interrupt;
        public event TrackEntryEventDelegate Event;

        readonly Dictionary<string, Animation> animations;
        readonly Queue<Action> queue = new Queue<Action>();
        TrackEntry current;
        public float TimeScale { get; set; } = 1f;

        public AnimationState(Dictionary<string, Animation> animations) { this.animations = animations; }

        /// <summary>
        /// The track index is ignored: one entry is shared by every track, unlike the real
        /// runtime's separate entry per track.
        /// </summary>
        public TrackEntry GetCurrent(int trackIndex) => current;

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // A missing name gets a one-second placeholder with no events and a warning; the real
            // SetAnimation throws ArgumentException.
            if (!animations.TryGetValue(animationName, out var anim))
            {
                UnityEngine.Debug.LogWarning("[Spine] no animation '" + animationName + "' in the skeleton data");
                anim = new Animation(animationName, 1f, new List<(string, float)>());
            }
            var old = current;
            if (old != null) { queue.Enqueue(() => Interrupt?.Invoke(old)); queue.Enqueue(() => End?.Invoke(old)); }
            var entry = new TrackEntry { Animation = anim, Loop = loop, TrackIndex = trackIndex };
            current = entry;
            queue.Enqueue(() => Start?.Invoke(entry));
            return entry;
        }

        /// <summary>Advances the current animation; events and completions crossed on the way are raised in order.</summary>
        public void Update(float delta)
        {
            Drain();
            var entry = current;
            if (entry == null) return;
            float before = entry.TrackTime, after = before + delta * TimeScale * entry.TimeScale;
            entry.TrackTime = after;
            float d = entry.Animation.Duration;
            if (d <= 0f) { if (before == 0f) queue.Enqueue(() => Complete?.Invoke(entry)); Drain(); return; }
            int lastLoop = entry.Loop ? int.MaxValue : 0;
            for (int loop = (int)(before / d); loop <= Math.Min((int)(after / d), lastLoop); loop++)
            {
                foreach (var (name, time) in entry.Animation.events)
                {
                    float at = loop * d + time;
                    if ((at > before || (before == 0f && at == 0f)) && at <= after)
                    {
                        var e = new Event(time, new EventData(name));
                        queue.Enqueue(() => Event?.Invoke(entry, e));
                    }
                }
                float end = (loop + 1) * d;
                if (end > before && end <= after) queue.Enqueue(() => Complete?.Invoke(entry));
            }
            Drain();
        }

        void Drain()
        {
            int guard = 0;
            while (queue.Count > 0 && guard++ < 1000) queue.Dequeue()();
        }
    }

    /// <summary>Reads the placeholder skeleton data: {"animations":[{"name","duration","events":[{"name","time"}]}]}.</summary>
    internal static class SkeletonData
    {
        static Dictionary<string, Animation> cache;
        internal static Dictionary<string, Animation> Load()
        {
            if (cache != null) return cache;
            cache = new Dictionary<string, Animation>();
            var file = System.IO.Path.Combine(Resources.Root, "Spine", "SkeletonData.json");
            if (!System.IO.File.Exists(file)) return cache;
            var root = Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(file));
            foreach (var a in root["animations"])
            {
                var events = new List<(string, float)>();
                foreach (var e in a["events"] ?? new Newtonsoft.Json.Linq.JArray()) events.Add(((string)e["name"], (float)e["time"]));
                cache[(string)a["name"]] = new Animation((string)a["name"], (float)a["duration"], events);
            }
            return cache;
        }
    }
}

namespace Spine.Unity
{
    public interface ISkeletonComponent { }
    public interface IAnimationStateComponent { }

    public class SkeletonRenderer : MonoBehaviour, ISkeletonComponent
    {
        public Skeleton skeleton = new Skeleton();
        /// <summary>
        /// Never applied to the skeleton here, so Skin stays null until SetSkin; the real renderer
        /// sets this skin when it initializes.
        /// </summary>
        public string initialSkinName = "default";
        public Skeleton Skeleton => skeleton;
    }

    public class SkeletonAnimation : SkeletonRenderer, IAnimationStateComponent
    {
        AnimationState _state;
        public string startingAnimation = "";
        public bool loop;
        public float timeScale = 1f;
        public AnimationState state => _state ?? (_state = new AnimationState(SkeletonData.Load()));
        public AnimationState AnimationState => state;
        public string AnimationName
        {
            get => state.GetCurrent(0)?.Animation.Name;
            set => state.SetAnimation(0, value, loop);
        }
        void Update() => state.Update(Time.deltaTime * timeScale);
    }

    public class SkeletonGraphic : MaskableGraphic, ISkeletonComponent, IAnimationStateComponent
    {
        AnimationState _state;
        public Skeleton Skeleton { get; set; } = new Skeleton();
        public AnimationState AnimationState => _state ?? (_state = new AnimationState(SkeletonData.Load()));
        void Update() => AnimationState.Update(Time.deltaTime);
    }
}
