// Stand-in for UnityEngine's Texture2D: a sized texture; ReadPixels/Apply do nothing (there is no
// screen to read, so the pixels stay black).
namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
            format = textureFormat;
        }

        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

    }
}
