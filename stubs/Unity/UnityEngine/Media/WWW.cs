// Stand-in for the Unity engine's WWW: a real HTTP GET that a coroutine can wait for (plain replacement; see README).
using System;
using System.Buffers.Binary;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient client = new HttpClient();

        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private byte[] _bytes = new byte[0];
        private string _error;
        private volatile bool done;

        // The download starts at once, off the main thread.
        public WWW(string url)
        {
            Task.Run(() => Fetch(url));
        }

        private async Task Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url, cancel.Token))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync(cancel.Token);
                    if (!response.IsSuccessStatusCode)
                        _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            done = true;
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        public bool isDone
        {
            get { return done; }
        }

        // null on success, as in Unity.
        public string error
        {
            get { return _error; }
        }

        // The response body; empty until the download is done, and when it failed without a response.
        public byte[] bytes
        {
            get { return _bytes; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(_bytes); }
        }

        // A new texture the size of the downloaded PNG or JPEG (its pixels are not decoded, they stay blank).
        // As in Unity, anything else, a failed download included, gives an 8x8 placeholder texture, not null.
        public Texture2D texture
        {
            get
            {
                int width;
                int height;
                if (!ReadImageSize(_bytes, out width, out height))
                {
                    width = 8;
                    height = 8;
                }
                return new Texture2D(width, height, TextureFormat.RGBA32, false);
            }
        }

        private static bool ReadImageSize(byte[] b, out int width, out int height)
        {
            width = 0;
            height = 0;
            // PNG: the signature, then the IHDR chunk with the size.
            if (b.Length >= 24 && b[0] == 137 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                width = BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(16));
                height = BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(20));
                return width > 0 && height > 0;
            }
            // JPEG: walk the markers up to the start-of-frame one, which holds the size.
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int pos = 2;
                while (pos + 9 < b.Length && b[pos] == 0xFF)
                {
                    int marker = b[pos + 1];
                    int length = BinaryPrimitives.ReadUInt16BigEndian(b.AsSpan(pos + 2));
                    bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (startOfFrame)
                    {
                        height = BinaryPrimitives.ReadUInt16BigEndian(b.AsSpan(pos + 5));
                        width = BinaryPrimitives.ReadUInt16BigEndian(b.AsSpan(pos + 7));
                        return width > 0 && height > 0;
                    }
                    pos += 2 + length;
                }
            }
            return false;
        }

        // The body read as a 16-bit PCM WAV file. Anything else gives an empty clip (no samples).
        public AudioClip GetAudioClip(bool threeD)
        {
            byte[] b = _bytes;
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE")
                return new AudioClip();

            int format = 0;
            int channels = 0;
            int frequency = 0;
            int bits = 0;
            int pos = 12;
            while (pos + 8 <= b.Length)
            {
                string id = Encoding.ASCII.GetString(b, pos, 4);
                int size = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(pos + 4));
                int body = pos + 8;
                if (size < 0 || size > b.Length - body)
                    size = b.Length - body;

                if (id == "fmt " && size >= 16)
                {
                    format = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(body));
                    channels = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(body + 2));
                    frequency = BinaryPrimitives.ReadInt32LittleEndian(b.AsSpan(body + 4));
                    bits = BinaryPrimitives.ReadUInt16LittleEndian(b.AsSpan(body + 14));
                }
                else if (id == "data")
                {
                    if (format != 1 || bits != 16 || channels <= 0 || frequency <= 0)
                        break;
                    int sampleCount = size / 2 / channels;
                    float[] data = new float[sampleCount * channels];
                    for (int i = 0; i < data.Length; i++)
                        data[i] = BinaryPrimitives.ReadInt16LittleEndian(b.AsSpan(body + 2 * i)) / 32768f;
                    AudioClip clip = AudioClip.Create("", sampleCount, channels, frequency, false);
                    clip.SetData(data, 0);
                    return clip;
                }
                // Chunks are padded to an even length.
                pos = body + size + (size & 1);
            }
            return new AudioClip();
        }

        // Stops a download still running.
        public void Dispose()
        {
            cancel.Cancel();
        }
    }
}
