// Stand-in for Unity's LineRenderer: keeps its points and their count, draws nothing.
using System;

namespace UnityEngine
{
    public class LineRenderer : Behaviour
    {
        Vector3[] points = new Vector3[0];
        public float startWidth;
        public float endWidth;

        internal override void OnCloned()
        {
            points = (Vector3[])points.Clone();
        }

        /// <summary>
        /// This is read-only here, while Unity's positionCount can also be set to resize the line.
        /// </summary>
        public int positionCount => points.Length;

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }

        public void SetVertexCount(int count)
        {
            Array.Resize(ref points, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            points[index] = position;
        }
    }
}
