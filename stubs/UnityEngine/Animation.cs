// Stand-in for Unity's legacy Animation: keeps the name of the clip last played.
namespace UnityEngine
{
    public class Animation : Behaviour
    {
        string playing;

        public bool Play(string animation)
        {
            playing = animation;
            return true;
        }

        public bool IsPlaying(string name) => playing == name;
    }
}
