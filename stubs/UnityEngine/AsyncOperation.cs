// Stand-in for Unity's AsyncOperation: a scene load that is done at the end of the frame.
namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }

        public float progress => isDone ? 1f : 0f;
    }
}
