// Stand-in for the engine's UnityEngine.Video: a VideoPlayer that plays its clip as time passing on the frame loop.
using System;
using System.IO;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
    public enum VideoRenderMode { CameraFarPlane = 0, CameraNearPlane = 1, RenderTexture = 2, MaterialOverride = 3, APIOnly = 4 }
    public enum VideoAudioOutputMode { None = 0, AudioSource = 1, Direct = 2, APIOnly = 3 }

    public sealed class VideoClip : Object
    {
        public double length { get; internal set; }
    }

    /// <summary>
    /// No frames are decoded: preparing takes one frame, playing advances <see cref="time"/> with the
    /// frame loop's unscaled delta time, and at the clip's end loopPointReached fires (then it loops or stops).
    /// A clip whose length is not known (a url, or a clip with length 0) lasts <see cref="UnknownLength"/> seconds.
    /// It derives from MonoBehaviour (the engine's is a Behaviour) so that the frame loop sends it OnEnable and Update.
    /// </summary>
    public sealed class VideoPlayer : MonoBehaviour
    {
        public const double UnknownLength = 2.0;

        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;
        public event EventHandler seekCompleted;
        public event ErrorEventHandler errorReceived;

        bool m_Preparing, m_Prepared, m_Playing, m_PlayWhenPrepared, m_StartPending, m_SeekPending;
        double m_Time;
        string m_Url = "";

        public VideoSource source { get; set; } = VideoSource.VideoClip;
        public VideoClip clip { get; set; }
        public string url { get => m_Url; set => m_Url = value ?? ""; }
        public VideoRenderMode renderMode { get; set; }
        public VideoAudioOutputMode audioOutputMode { get; set; }
        public RenderTexture targetTexture { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isLooping { get; set; }
        public bool waitForFirstFrame { get; set; } = true;
        public ushort controlledAudioTrackCount { get; set; }
        public void SetTargetAudioSource(ushort trackIndex, AudioSource source) { }

        public bool isPrepared => m_Prepared;
        public bool isPlaying => m_Playing;

        public double time
        {
            get => m_Time;
            set
            {
                m_Time = Math.Max(0, value);
                if (m_Prepared) m_SeekPending = true;
            }
        }

        double length => clip != null && source == VideoSource.VideoClip && clip.length > 0 ? clip.length : UnknownLength;

        bool HasContent => source == VideoSource.Url ? m_Url.Length > 0 : clip != null;

        // Play on awake: when first started (after the creator has set the clip or url) and when enabled again.
        void Start()
        {
            if (playOnAwake && !HasContent) Debug.LogWarning("VideoPlayer on " + name + ": play on awake, but no clip or url is set, so nothing plays");
            OnEnable();
        }

        void OnEnable()
        {
            if (playOnAwake && HasContent) Play();
        }

        void OnDisable() => Stop();

        public void Prepare()
        {
            if (m_Prepared || m_Preparing || !HasContent) return;
            m_Preparing = true;
        }

        public void Play()
        {
            if (!HasContent) return;
            if (m_Prepared) { if (!m_Playing) { m_Playing = true; m_StartPending = true; } return; }
            m_PlayWhenPrepared = true;
            Prepare();
        }

        public void Pause()
        {
            m_Playing = false;
            m_PlayWhenPrepared = false;
        }

        public void Stop()
        {
            m_Playing = m_Prepared = m_Preparing = m_PlayWhenPrepared = m_StartPending = m_SeekPending = false;
            m_Time = 0;
        }

        void Update()
        {
            if (m_Preparing)
            {
                m_Preparing = false;
                if (source == VideoSource.Url && !m_Url.Contains("://") && !File.Exists(m_Url))
                {
                    m_PlayWhenPrepared = false;
                    errorReceived?.Invoke(this, "Cannot read file " + m_Url);
                    return;
                }
                m_Prepared = true;
                prepareCompleted?.Invoke(this);
                if (m_PlayWhenPrepared && m_Prepared && !m_Playing) { m_PlayWhenPrepared = false; m_Playing = true; m_StartPending = true; }
                return;
            }
            if (m_SeekPending)
            {
                m_SeekPending = false;
                seekCompleted?.Invoke(this);
            }
            if (!m_Playing) return;
            if (m_StartPending)
            {
                m_StartPending = false;
                started?.Invoke(this);
                return;
            }
            m_Time += Time.unscaledDeltaTime;
            if (m_Time < length) return;
            if (isLooping) m_Time = 0;
            else { m_Playing = false; m_Time = length; }
            loopPointReached?.Invoke(this);
        }
    }
}
