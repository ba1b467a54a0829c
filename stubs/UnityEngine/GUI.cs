// Stand-in for Unity's immediate GUI: DrawTexture keeps what would be drawn this frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        public static Color color = Color.white;
        public static int depth;

        public static readonly List<KeyValuePair<Rect, Texture>> DrawnTextures = new List<KeyValuePair<Rect, Texture>>();

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
        {
            DrawnTextures.Add(new KeyValuePair<Rect, Texture>(position, image));
        }
    }
}
