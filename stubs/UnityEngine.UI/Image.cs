// Stand-in for Unity UI's Image: holds how it would be filled and coloured.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial90,
            Radial180,
            Radial360
        }

        public enum Origin360
        {
            Bottom,
            Right,
            Top,
            Left
        }

        public Type type;
        public FillMethod fillMethod;
        public int fillOrigin;
        /// <summary>
        /// Unity clamps fillAmount to 0..1 when it is set; this plain field keeps any value.
        /// </summary>
        public float fillAmount = 1f;
        public Color color = Color.white;
    }
}
