// Stand-in for the engine's UnityEngine.Playables and UnityEngine.Timeline: a PlayableDirector whose time runs while it plays, at its root playable's speed.
namespace UnityEngine.Playables
{
    public struct Playable
    {
        internal PlayableDirector m_Director;

        public void SetSpeed(double value) => m_Director?.SetSpeed(value);
    }

    public struct PlayableGraph
    {
        internal PlayableDirector m_Director;

        public Playable GetRootPlayable(int index) => new Playable { m_Director = m_Director };
    }

    /// <summary>
    /// No timeline asset is evaluated: time is read off the frame loop's clock while playing. It derives from
    /// MonoBehaviour (the engine's is a Behaviour) so that the frame loop sends it OnEnable.
    /// </summary>
    public class PlayableDirector : MonoBehaviour
    {
        double m_Time, m_Speed = 1;
        float m_Since;
        bool m_Playing;

        public bool playOnAwake { get; set; } = true;
        public PlayableGraph playableGraph => new PlayableGraph { m_Director = this };

        public double time
        {
            get => m_Playing ? m_Time + (Time.time - m_Since) * m_Speed : m_Time;
            set { m_Time = value; m_Since = Time.time; }
        }

        internal void SetSpeed(double value)
        {
            time = time;
            m_Speed = value;
        }

        public void Play()
        {
            if (m_Playing) return;
            m_Since = Time.time;
            m_Playing = true;
        }

        public void Pause()
        {
            time = time;
            m_Playing = false;
        }

        void OnEnable()
        {
            if (playOnAwake) Play();
        }
    }
}

namespace UnityEngine.Timeline
{
    /// <summary>The asset a PlayableDirector plays; here only the namespace's presence is needed.</summary>
    public class TimelineAsset : Object
    {
    }
}
