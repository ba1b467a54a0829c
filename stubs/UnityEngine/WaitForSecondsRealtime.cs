// Stand-in for Unity's WaitForSecondsRealtime: a coroutine waits this long in unscaled time.
namespace UnityEngine
{
    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float seconds)
        {
            this.seconds = seconds;
        }
    }
}
