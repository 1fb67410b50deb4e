// Engine stand-in: textures and sprites. Hold no pixels; keep the size, and a sprite's texture.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w, h;

        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public class Texture2D : Texture
    {
        /// <summary>The blank placeholder that Resources gives for a missing texture.</summary>
        public Texture2D() : this(1, 1) { }

        public Texture2D(int width, int height)
        {
            w = width;
            h = height;
        }
    }

    public sealed class Sprite : Object
    {
        Texture2D m_Texture;

        Sprite() { }

        public Texture2D texture { get { return m_Texture; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { m_Texture = texture };
        }
    }
}
