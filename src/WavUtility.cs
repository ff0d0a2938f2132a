/*
 * Encodes part of an AudioClip as a 16-bit PCM WAV in memory: clamp the frame count, read
 * interleaved float samples, write the 44-byte header, then write each sample as a little-endian
 * short.
 */
using System.IO;
using System.Text;
using UnityEngine;

public static class WavUtility
{
    // Turns the first samplePosition samples (per channel) of the clip into a 16-bit PCM WAV,
    // and writes it to filePath when saveAsFile is set.
    public static byte[] FromAudioClip(AudioClip clip, string filePath, int samplePosition, bool saveAsFile)
    {
        int channels = clip.channels;
        int frequency = clip.frequency;
        int frames = samplePosition;
        // A samplePosition past the end exports the whole clip; a negative one gives a 44-byte
        // file with an empty data chunk.
        if (frames > clip.samples)
        {
            frames = clip.samples;
        }
        if (frames < 0)
        {
            frames = 0;
        }

        // Samples are interleaved, so 1000 frames of stereo need 2000 floats; GetData is skipped
        // when there are none.
        float[] samples = new float[frames * channels];
        if (samples.Length > 0)
        {
            clip.GetData(samples, 0);
        }

        int dataSize = samples.Length * 2;
        MemoryStream stream = new MemoryStream(44 + dataSize);
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(Encoding.ASCII.GetBytes("RIFF"));
        writer.Write(36 + dataSize);
        writer.Write(Encoding.ASCII.GetBytes("WAVE"));
        writer.Write(Encoding.ASCII.GetBytes("fmt "));
        writer.Write(16);
        writer.Write((short)1);
        writer.Write((short)channels);
        writer.Write(frequency);
        // The byte rate comes first, then the block align: 44100 Hz stereo gives 176400 bytes per
        // second and 4 bytes per frame.
        writer.Write(frequency * channels * 2);
        writer.Write((short)(channels * 2));
        writer.Write((short)16);
        writer.Write(Encoding.ASCII.GetBytes("data"));
        writer.Write(dataSize);
        for (int i = 0; i < samples.Length; i++)
        {
            float sample = samples[i];
            if (sample > 1f)
            {
                sample = 1f;
            }
            if (sample < -1f)
            {
                sample = -1f;
            }
            writer.Write((short)(sample * 32767f));
        }
        writer.Flush();

        byte[] wav = stream.ToArray();
        if (saveAsFile)
        {
            File.WriteAllBytes(filePath, wav);
        }
        return wav;
    }
}
