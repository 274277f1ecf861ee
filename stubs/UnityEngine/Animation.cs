// Stand-in for the Unity engine's animation and audio: Animator, its controllers and clips with their
// events, and AudioSource. Clips only keep time: their events call a method by name (SendMessage-style)
// with the string argument when the time passes them. Nothing is drawn or heard; no state machine,
// blending, layers or default state (nothing plays until Play is called); an AudioSource only keeps
// what it plays and for how long.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
        public float time { get; set; }
    }

    /// <summary>A clip: a length in seconds and the events on it. Clips are shared assets.</summary>
    public class AnimationClip : Object
    {
        public float length;
        private List<AnimationEvent> m_Events = new List<AnimationEvent>();
        /// <summary>A copy of the events; setting replaces them all (null clears them).</summary>
        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events = value == null ? new List<AnimationEvent>() : value.ToList(); }
        }
        public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
    }

    /// <summary>A set of clips found by name. Its file (Resources/&lt;path&gt;.controller) is a JSON object
    /// mapping each clip name to its length in seconds: {"animation2": 1.5}.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal AnimationClip[] m_Clips = new AnimationClip[0];

        internal static RuntimeAnimatorController Read(string fileText)
        {
            JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            List<AnimationClip> clips = new List<AnimationClip>();
            using (JsonDocument doc = JsonDocument.Parse(fileText, options))
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    clips.Add(new AnimationClip { name = p.Name, length = p.Value.GetSingle() });
            return new RuntimeAnimatorController { m_Clips = clips.ToArray() };
        }
        internal virtual AnimationClip FindClip(string name)
        {
            foreach (AnimationClip c in m_Clips) if (c != null && c.name == name) return c;
            return null;
        }
    }

    /// <summary>Another controller's clips, looked up by clip name.</summary>
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimationClip this[string clipName] { get { return FindClip(clipName); } }
        internal override AnimationClip FindClip(string name)
        {
            return runtimeAnimatorController == null ? null : runtimeAnimatorController.FindClip(name);
        }
    }

    /// <summary>Plays one clip of its controller at a time, once, and holds at its end.</summary>
    public class Animator : Behaviour, ITick
    {
        private RuntimeAnimatorController m_Controller;
        [NonSerialized] private string m_State;
        [NonSerialized] private AnimationClip m_Clip;
        [NonSerialized] private float m_Time;
        [NonSerialized] private bool m_Fresh;
        [NonSerialized] private int m_Plays;

        public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }

        /// <summary>Starts the clip of that name from time 0; a name without a clip is only recorded.</summary>
        public void Play(string stateName)
        {
            m_State = stateName;
            m_Clip = m_Controller == null ? null : m_Controller.FindClip(stateName);
            m_Time = 0;
            m_Fresh = true;
            m_Plays++;
        }

        void ITick.Tick(float dt)
        {
            if (m_Clip == null) return;
            float from = m_Time, to = Math.Min(m_Time + dt, m_Clip.length);
            bool fresh = m_Fresh;
            if (!fresh && to <= from) return;
            m_Fresh = false;
            m_Time = to;
            int play = m_Plays;
            foreach (AnimationEvent e in m_Clip.events.OrderBy(e => e.time))
            {
                // Each tick covers (from, to], shifted by a little against the frames' rounding.
                if (!(fresh ? e.time >= from : e.time > from + 1e-5f) || e.time > to + 1e-5f) continue;
                Engine.SendMessage(gameObject, e.functionName, e.stringParameter);
                if (play != m_Plays || m_Destroyed) return;
            }
        }

        internal override string Describe()
        {
            if (m_State == null) return m_Controller == null ? "Animator, no controller" : "Animator " + m_Controller.name + ", nothing played";
            if (m_Clip == null) return "Animator state " + m_State + " (no clip)";
            return (m_Time < m_Clip.length ? "plays " : "ended ") + m_State + " " + Sec(m_Time) + "/" + Sec(m_Clip.length) + " s";
        }
        internal static string Sec(float s) { return s.ToString("0.##", CultureInfo.InvariantCulture); }
    }

    /// <summary>Plays a clip for its length (or until stopped when looping); nothing is heard.</summary>
    public class AudioSource : Behaviour, ITick
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        [NonSerialized] private bool m_Playing;
        [NonSerialized] private float m_Delay;
        [NonSerialized] private float m_Time;
        [NonSerialized] private int m_PlayCount;

        /// <summary>True from Play (or PlayDelayed) until Stop or, when not looping, the clip's end.</summary>
        public bool isPlaying { get { return m_Playing; } }

        public void Play() { PlayDelayed(0); }
        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            m_Playing = true;
            m_Delay = Math.Max(0, delay);
            m_Time = 0;
            m_PlayCount++;
        }
        public void Stop() { m_Playing = false; m_Delay = 0; m_Time = 0; }

        void ITick.Tick(float dt)
        {
            if (!m_Playing) return;
            if (clip == null) { Stop(); return; }
            if (m_Delay > 0)
            {
                m_Delay -= dt;
                if (m_Delay > 1e-5f) return;
                dt = -m_Delay;
                m_Delay = 0;
            }
            m_Time += dt;
            if (m_Time < clip.length - 1e-5f) return;
            if (loop) m_Time = clip.length > 0 ? m_Time % clip.length : 0;
            else Stop();
        }

        internal override string Describe()
        {
            string what = clip == null ? "nothing" : clip.name;
            string vol = " volume " + volume.ToString("0.##", CultureInfo.InvariantCulture);
            if (!m_Playing) return "stopped " + what + (m_PlayCount > 0 ? ", played " + m_PlayCount + "x" : "");
            if (m_Delay > 0) return "plays " + what + " in " + Animator.Sec(m_Delay) + " s" + (loop ? " loop" : "") + vol;
            return "plays " + what + (loop ? " loop" : " " + Animator.Sec(m_Time) + "/" + Animator.Sec(clip.length) + " s") + vol;
        }
    }
}
