// Stand-in for Unity's Debug: rays are drawn in the editor only, so nothing here.
namespace UnityEngine
{
    public static class Debug
    {
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }
}
