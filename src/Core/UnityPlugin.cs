/*
 * Deflates a byte array into one length-prefixed blob and inflates it back; decompression reads
 * the prefix, checks that it fits inside the given array, and inflates only those bytes.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace poker.Core.Packet
{
    // One message is one blob: a 4-byte little-endian length N, then N bytes of raw Deflate data.
    // Whatever follows the blob (zeros, stale bytes, the next blob) is not read.
    public static class UnityPlugin
    {
        public static byte[] CompressUnity(byte[] data)
        {
            MemoryStream packed = new MemoryStream();
            // leaveOpen is true so packed stays usable after the using block; disposing the
            // deflate stream writes its final block, so Length is read only after that.
            using (DeflateStream deflate = new DeflateStream(packed, CompressionLevel.Optimal, true))
            {
                deflate.Write(data, 0, data.Length);
            }

            int length = (int)packed.Length;
            byte[] blob = new byte[4 + length];
            blob[0] = (byte)length;
            blob[1] = (byte)(length >> 8);
            blob[2] = (byte)(length >> 16);
            blob[3] = (byte)(length >> 24);
            // GetBuffer can be longer than the written data, so exactly length bytes are copied.
            Array.Copy(packed.GetBuffer(), 0, blob, 4, length);
            return blob;
        }

        public static byte[] DecompressUnity(byte[] data)
        {
            if (data.Length < 4)
            {
                return new byte[0];
            }

            // Bytes 05 00 00 00 read as 5; a last byte of 0x80 or more makes length negative,
            // which the check below rejects.
            int length = data[0] | (data[1] << 8) | (data[2] << 16) | (data[3] << 24);
            if (length == 0)
            {
                return new byte[0];
            }
            if (length < 0 || length > data.Length - 4)
            {
                throw new InvalidDataException("The compressed blob is longer than the data given.");
            }

            MemoryStream plain = new MemoryStream();
            using (DeflateStream inflate = new DeflateStream(new MemoryStream(data, 4, length), CompressionMode.Decompress))
            {
                inflate.CopyTo(plain);
            }
            return plain.ToArray();
        }
    }
}
