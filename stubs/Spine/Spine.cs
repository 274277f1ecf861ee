// Stand-in for the Spine runtime and its Unity components (SkeletonAnimation, SkeletonGraphic):
// an AnimationState keeps what each track plays and fires TrackEntry.Complete when the animation's
// length has passed (again at every further length when looping). No skeleton data is read and
// nothing is drawn: any animation or skin name is accepted, and every animation lasts a placeholder
// length set on the owning component (animationLength, 1 s by default).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Spine
{
    /// <summary>What plays on each track.</summary>
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        private readonly SortedDictionary<int, TrackEntry> tracks = new SortedDictionary<int, TrackEntry>();

        /// <summary>Plays the animation on that track from its start, replacing what the track played.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry(trackIndex, animationName, loop);
            tracks[trackIndex] = entry;
            return entry;
        }

        /// <summary>Advances every track; run by the owning component each frame.</summary>
        internal void Update(float dt, float length)
        {
            foreach (TrackEntry e in tracks.Values.ToList())
                if (tracks.TryGetValue(e.TrackIndex, out TrackEntry now) && now == e) e.Advance(dt, length);
        }

        internal string Describe()
        {
            if (tracks.Count == 0) return "nothing plays";
            return string.Join(", ", tracks.Values.Select(e => "track " + e.TrackIndex + ": " + e.Describe()));
        }
    }

    /// <summary>One animation playing on one track.</summary>
    public class TrackEntry
    {
        private const float Eps = 1e-4f;
        private int completions;

        internal TrackEntry(int trackIndex, string animationName, bool loop)
        {
            TrackIndex = trackIndex;
            AnimationName = animationName;
            Loop = loop;
        }

        public int TrackIndex { get; }
        public string AnimationName { get; }
        public bool Loop { get; }
        /// <summary>Seconds since the animation started (held at its end when not looping).</summary>
        public float TrackTime { get; private set; }

        /// <summary>Raised when the animation reaches its end, for a looping one at every end of a loop.</summary>
        public event AnimationState.TrackEntryDelegate Complete;

        internal void Advance(float dt, float length)
        {
            length = Math.Max(length, 1e-3f);
            if (!Loop)
            {
                if (completions > 0) return;
                TrackTime += dt;
                if (TrackTime < length - Eps) return;
                TrackTime = length;
                completions = 1;
                Complete?.Invoke(this);
                return;
            }
            TrackTime += dt;
            int done = (int)Math.Floor((TrackTime + Eps) / length);
            if (done <= completions) return;
            completions = done;
            Complete?.Invoke(this);
        }

        internal string Describe()
        {
            if (Loop) return AnimationName + " loop";
            return AnimationName + (completions > 0 ? " ended" : " " + TrackTime.ToString("0.##", CultureInfo.InvariantCulture) + " s");
        }
    }
}

namespace Spine.Unity
{
    /// <summary>A skeleton in the scene; its AnimationState is made when first asked for.</summary>
    public class SkeletonAnimation : UnityEngine.MonoBehaviour, UnityEngine.ITick
    {
        /// <summary>The placeholder length of every animation, in seconds.</summary>
        public float animationLength = 1;
        [NonSerialized] private AnimationState m_State;

        public AnimationState AnimationState { get { return m_State ?? (m_State = new AnimationState()); } }

        void UnityEngine.ITick.Tick(float dt) { if (m_State != null) m_State.Update(dt, animationLength); }

        internal override string Describe() { return m_State == null ? "nothing plays" : m_State.Describe(); }
    }

    /// <summary>A skeleton on a UI canvas, with a skin chosen before Initialize.</summary>
    public class SkeletonGraphic : UnityEngine.UI.MaskableGraphic, UnityEngine.ITick
    {
        public string initialSkinName;
        /// <summary>The placeholder length of every animation, in seconds.</summary>
        public float animationLength = 1;
        [NonSerialized] private string m_Skin;
        [NonSerialized] private bool m_Initialized;
        [NonSerialized] private AnimationState m_State;

        public AnimationState AnimationState { get { return m_State ?? (m_State = new AnimationState()); } }

        /// <summary>Applies initialSkinName; with overwrite, the tracks start empty again.</summary>
        public void Initialize(bool overwrite)
        {
            m_Skin = initialSkinName;
            m_Initialized = true;
            if (overwrite || m_State == null) m_State = new AnimationState();
        }

        void UnityEngine.ITick.Tick(float dt) { if (m_State != null) m_State.Update(dt, animationLength); }

        internal override string Describe()
        {
            string skin = m_Initialized ? m_Skin : initialSkinName;
            return "skin " + (string.IsNullOrEmpty(skin) ? "default" : skin) + ", " + (m_State == null ? "nothing plays" : m_State.Describe());
        }
    }
}
