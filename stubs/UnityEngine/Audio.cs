// Stand-in for UnityEngine.AudioSource and UnityEngine.AudioClip (Unity engine): holders; Play marks the source playing until Stop, nothing is heard.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class AudioClip : Object { }
}
