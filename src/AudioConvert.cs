/*
 * Saves objects as compressed files under the app's persistent data path, loads them back as
 * AudioClipSample, and converts float sample arrays to and from bytes. SaveFile binary-serializes
 * the object and writes a 4-byte length followed by the BZip2-compressed bytes. LoadFile reads
 * that layout, decompresses the recorded number of bytes and deserializes through
 * AudioClipSampleBinder. A missing or unreadable file yields an empty AudioClipSample instead of
 * an exception. ConvertToBinary writes floats in the machine's native byte order, while
 * ConvertByteToFloat reads them as big-endian.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using ICSharpCode.SharpZipLib.BZip2;
using UnityEngine;

/// <summary>
/// BinaryFormatter needs this attribute, and AudioClipSampleBinder matches this class's full type
/// name when loading.
/// </summary>
[Serializable]
/// <summary>
/// Record Audio Sample
/// </summary>
public class AudioClipSample
{
    public int frequency;
    public int samples;
    public int channels;
    public float[] sample;
}

/// <summary>
/// Only allows the audio sample type to be read back
/// </summary>
sealed class AudioClipSampleBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        // Matches only the namespace-qualified type name and ignores assemblyName. Any other type
        // named in the stream raises SerializationException, which LoadFile catches and turns into
        // an empty sample.
        if (typeName == typeof(AudioClipSample).FullName)
            return typeof(AudioClipSample);
        throw new SerializationException("Unexpected type: " + typeName);
    }
}

/// <summary>
/// Record voice converter
/// </summary>
public class AudioConvert
{   
    /// <summary>
    /// Save Audio File
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="gi"></param>
    public static void SaveFile(string fileName, object gi)
    {
        // The name is appended after a slash, so SaveFile and LoadFile must be given the same
        // fileName to find each other's data.
        string gifile = string.Format("{0}/{1}", Application.persistentDataPath, fileName);
        if(File.Exists(gifile))
            File.Delete(gifile);
        
        BinaryFormatter binaryFormatter = new BinaryFormatter();        
        FileStream gifileStream = File.Create(gifile);

        MemoryStream giMemoryStream = null;
        MemoryStream afterComStream = null;
        BZip2OutputStream BZip2OS = null;

        try
        {
            giMemoryStream = new MemoryStream();
            binaryFormatter.Serialize(giMemoryStream, gi);

            afterComStream = new MemoryStream();
            binaryFormatter.Serialize(giMemoryStream, gi);

            // The length prefix records the uncompressed size of everything in giMemoryStream, and
            // LoadFile allocates exactly this many bytes to decompress into.
            int dataLength = (int)giMemoryStream.Length;
            using (BinaryWriter writer = new BinaryWriter(afterComStream, System.Text.Encoding.ASCII))
            {
                //写入保存文件大小
                writer.Write(dataLength);
                //压缩文件gi.dat对象
                BZip2OS = new BZip2OutputStream(afterComStream);
                BZip2OS.Write(giMemoryStream.ToArray(), 0, dataLength);
                // Closing the BZip2 stream flushes its last compressed block, so afterComStream is
                // read only after this.
                BZip2OS.Close();

                //mapFile保存对象
                BinaryWriter st = new BinaryWriter(gifileStream);
                // The file holds the 4-byte prefix and then the compressed data; a 1,000-byte
                // serialization is stored as an int holding 1000 followed by its BZip2 form.
                st.Write(afterComStream.ToArray(), 0, afterComStream.ToArray().Length);
                giMemoryStream.Close();
                afterComStream.Close();
                st.Close();
                writer.Close();
            }
        }
        finally
        {
            if (BZip2OS != null)
                BZip2OS.Dispose();
            if (afterComStream != null)
                afterComStream.Dispose();
            if (giMemoryStream != null)
                giMemoryStream.Dispose();
        }
        gifileStream.Close();
    }


    /// <summary>
    /// 文件读取 
    /// </summary>
    /// <param name="fileName"></param>
    public static AudioClipSample LoadFile(string fileName)
    {
        AudioClipSample gi = null;
        string gifile = string.Format("{0}/{1}", Application.persistentDataPath, fileName);
        bool isExist = File.Exists(gifile);
        if (isExist)
        {
            FileStream gifileStream = null;
            try
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Binder = new AudioClipSampleBinder();

                gifileStream = File.Open(gifile, FileMode.Open);

                MemoryStream giMemoryStream = null;
                BZip2InputStream BZip2IS = null;

                try
                {
                    using (BinaryReader reader = new BinaryReader(gifileStream, System.Text.Encoding.ASCII))
                    {
                        //读取文件大小
                        int dataLength = reader.ReadInt32();

                        //压缩文件gi.dat对象
                        BZip2IS = new BZip2InputStream(gifileStream);
                        // The buffer size comes from the file's own prefix, so a damaged or
                        // negative prefix throws here and the outer catch handles it.
                        byte[] decompressFile = new byte[dataLength];

                        BZip2IS.Read(decompressFile, 0, decompressFile.Length);

                        giMemoryStream = new MemoryStream(decompressFile);

                        //反序列化对象
                        gi = (AudioClipSample)binaryFormatter.Deserialize(giMemoryStream);

                        BZip2IS.Close();
                        giMemoryStream.Close();
                        reader.Close();
                    }
                }
                finally
                {
                    if (BZip2IS != null)
                        BZip2IS.Dispose();
                    if (giMemoryStream != null)
                        giMemoryStream.Dispose();
                }
                gifileStream.Close();

            }
            catch (Exception e)
            {
                string errInfo = e.ToString();
                if (gifileStream != null)
                    gifileStream.Close();
                // I/O, decompression, binder and cast failures all return an empty sample, so
                // callers cannot tell a bad file from a missing one.
                gi = new AudioClipSample();
            }
        }
        else
        {
            gi = new AudioClipSample();
        }
        return gi;
    }

    /// <summary>
    /// 转换为二进制数据
    /// </summary>
    /// <param name="audioData"></param>
    /// <returns></returns>
    public static byte[] ConvertToBinary(float[] audioData)
    {
        // Each float becomes four bytes in native order, so 3 samples give a 12-byte array.
        // Buffer.BlockCopy counts in bytes, which is why byteArray.Length is the count.
        byte[] byteArray = new byte[audioData.Length * 4]; 

        Buffer.BlockCopy(audioData, 0, byteArray, 0, byteArray.Length);  //float类型4个，转换byte

        float[] floatArray = new float[byteArray.Length / 4];

        //byte  类型转换为 float类型
        Buffer.BlockCopy(byteArray, 0, floatArray, 0, byteArray.Length);

        return byteArray; 
    }


    /// <summary>
    /// 转换为float型数据
    /// </summary>
    /// <param name="array"></param>
    /// <returns></returns>
    public static float[] ConvertByteToFloat(byte[] array)
    {
        // Trailing bytes beyond a multiple of four are ignored: 10 bytes give 2 floats.
        float[] floatArr = new float[array.Length / 4];
        for (int i = 0; i < floatArr.Length; i++)
        {
            // Input is read as big-endian. On little-endian machines each 4-byte group is reversed
            // in place first, so this call changes the caller's array.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(array, i * 4, 4);
            floatArr[i] = BitConverter.ToSingle(array, i * 4);
        }

        return floatArr;
    }
}
