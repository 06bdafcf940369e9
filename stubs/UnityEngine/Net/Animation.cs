// Stand-in for the engine's animation (Animator, Animation, AnimationClip, RuntimeAnimatorController, AnimationEvent): state and time are kept, no pose is computed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
    }

    public class AnimationClip : Object
    {
        internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();
        public float length { get; internal set; }
        public void AddEvent(AnimationEvent evt) => m_Events.Add(evt);
        public AnimationEvent[] events => m_Events.ToArray();
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; internal set; } = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    /// <summary>
    /// Plays the named clip of its controller (the first one until Play names another) as time passing:
    /// the layer-0 state's normalizedTime is the time since it started, times speed, over the clip's length.
    /// With no controller nothing plays and the state is the empty default.
    /// </summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        AnimationClip m_Clip;
        float m_Start = Time.time;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) => m_Bools[name] = value;

        public void Play(string stateName)
        {
            if (runtimeAnimatorController == null) return;
            foreach (var c in runtimeAnimatorController.animationClips)
                if (c != null && c.name == stateName) m_Clip = c;
            m_Start = Time.time;
        }

        /// <summary>Moves the playing state on by deltaTime.</summary>
        public void Update(float deltaTime) => m_Start -= deltaTime;

        AnimationClip Current
        {
            get
            {
                var clips = runtimeAnimatorController?.animationClips;
                if (m_Clip == null && clips != null && clips.Length > 0) m_Clip = clips[0];
                return m_Clip;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var clip = Current;
            if (clip == null) return default;
            float t = (Time.time - m_Start) * speed;
            return new AnimatorStateInfo { normalizedTime = clip.length > 0 ? t / clip.length : 1f };
        }

        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var clip = Current;
            return clip == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = clip } };
        }
    }

    public class Animation : Behaviour
    {
    }
}
