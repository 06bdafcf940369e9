// Stand-in for the engine's audio components (AudioSource, AudioClip): they hold their settings; no sound is made.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool playOnAwake { get; set; } = true;
        public float volume { get; set; } = 1f;
    }
}
