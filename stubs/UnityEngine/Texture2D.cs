// Stand-in for the engine's Texture2D: RGBA pixels in memory; PNG bytes are written through
// StbImageWriteSharp and read through StbImageSharp.
using System.IO;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        byte[] _rgba;

        /// <summary>A blank (transparent) texture of the given size.</summary>
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            _rgba = new byte[width * height * 4];
        }

        public byte[] EncodeToPNG()
        {
            using var stream = new MemoryStream();
            new ImageWriter().WritePng(_rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
            return stream.ToArray();
        }

        public bool LoadImage(byte[] data)
        {
            ImageResult image;
            try
            {
                image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (System.Exception)
            {
                return false;
            }
            width = image.Width;
            height = image.Height;
            _rgba = image.Data;
            return true;
        }
    }
}
