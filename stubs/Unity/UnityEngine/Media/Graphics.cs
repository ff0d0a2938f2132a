// Stand-in for the Unity engine's sprites, textures, render textures and cameras (plain replacement; see README).
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite()
        {
        }

        // The sprite's area in its texture. A blank placeholder sprite has an empty one.
        public Rect textureRect { get; internal set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public class Texture2D : Texture
    {
        private readonly TextureFormat format;
        private readonly byte[] pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            this.format = format;
            pixels = new byte[width * height * BytesPerPixel];
        }

        private int BytesPerPixel
        {
            get { return format == TextureFormat.RGB24 ? 3 : 4; }
        }

        // Copies a rectangle of RenderTexture.active (the screen when that is null) into this texture
        // at (destX, destY). Nothing is ever drawn in this stand-in, so what it copies is opaque black.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            int sourceWidth = RenderTexture.active != null ? RenderTexture.active.width : Screen.width;
            int sourceHeight = RenderTexture.active != null ? RenderTexture.active.height : Screen.height;
            if (source.x < 0 || source.y < 0 || source.x + source.width > sourceWidth || source.y + source.height > sourceHeight)
            {
                Debug.LogError("Trying to read pixel out of bounds");
                return;
            }
            int bpp = BytesPerPixel;
            for (int y = 0; y < (int)source.height && destY + y < height; y++)
            {
                for (int x = 0; x < (int)source.width && destX + x < width; x++)
                {
                    int i = ((destY + y) * width + destX + x) * bpp;
                    pixels[i] = 0;
                    pixels[i + 1] = 0;
                    pixels[i + 2] = 0;
                    if (bpp == 4)
                        pixels[i + 3] = 255;
                }
            }
        }

        // In Unity this uploads the pixels to the graphics card; here the pixels are all there is.
        public void Apply()
        {
        }

        // A PNG of the texture's pixels (8-bit RGB or RGBA, no filtering, zlib-compressed).
        public byte[] EncodeToPNG()
        {
            int bpp = BytesPerPixel;
            MemoryStream compressed = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(compressed, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * bpp];
                // Texture rows run bottom-up, PNG rows top-down.
                for (int y = height - 1; y >= 0; y--)
                {
                    row[0] = 0;
                    System.Array.Copy(pixels, y * width * bpp, row, 1, width * bpp);
                    zlib.Write(row, 0, row.Length);
                }
            }

            byte[] header = new byte[13];
            WriteBigEndian(header, 0, width);
            WriteBigEndian(header, 4, height);
            header[8] = 8;
            header[9] = (byte)(bpp == 3 ? 2 : 6);

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", compressed.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static void WriteChunk(Stream output, string type, byte[] data)
        {
            byte[] buffer = new byte[12 + data.Length];
            WriteBigEndian(buffer, 0, data.Length);
            for (int i = 0; i < 4; i++)
                buffer[4 + i] = (byte)type[i];
            System.Array.Copy(data, 0, buffer, 8, data.Length);
            WriteBigEndian(buffer, 8 + data.Length, (int)Crc32(buffer, 4, 4 + data.Length));
            output.Write(buffer, 0, buffer.Length);
        }

        private static void WriteBigEndian(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static uint Crc32(byte[] data, int offset, int count)
        {
            uint crc = 0xFFFFFFFF;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= data[i];
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return ~crc;
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }

        public static RenderTexture active { get; set; }
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture { get; set; }

        // Renders the camera's view into targetTexture. Nothing is drawn in this stand-in,
        // so the target stays blank.
        public void Render()
        {
        }
    }
}
