// Stand-in for Unity's AudioSource: Play makes isPlaying true for the clip's length; nothing sounds.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        float playingUntil = -1f;

        public AudioClip clip;
        public float volume = 1f;
        public float maxDistance = 500f;

        public bool isPlaying => Time.realtimeSinceStartup < playingUntil;

        public void Play()
        {
            if (clip)
            {
                playingUntil = Time.realtimeSinceStartup + clip.length;
            }
        }
    }
}
