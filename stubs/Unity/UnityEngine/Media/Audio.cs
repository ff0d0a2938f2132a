// Stand-in for the Unity engine's AudioClip and AudioSource (plain replacement; see README).
using System;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Interleaved samples: samples * channels values.
        private float[] data = new float[0];

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }

        public float length
        {
            get { return frequency > 0 ? (float)samples / frequency : 0f; }
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            clip.samples = lengthSamples;
            clip.channels = channels;
            clip.frequency = frequency;
            clip.data = new float[lengthSamples * channels];
            return clip;
        }

        // Fills data with the samples from offsetSamples on; data.Length counts values, not samples.
        public bool GetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            if (start < 0 || start > this.data.Length)
                return false;
            int count = Math.Min(data.Length, this.data.Length - start);
            Array.Copy(this.data, start, data, 0, count);
            return true;
        }

        public bool SetData(float[] data, int offsetSamples)
        {
            int start = offsetSamples * channels;
            if (start < 0 || start > this.data.Length)
                return false;
            int count = Math.Min(data.Length, this.data.Length - start);
            Array.Copy(data, 0, this.data, start, count);
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        private AudioClip _clip;
        private bool playing;
        private float startTime;

        public bool mute;
        public float pitch = 1f;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;

        // As in Unity, giving a playing source another clip stops it.
        public AudioClip clip
        {
            get { return _clip; }
            set
            {
                _clip = value;
                playing = false;
            }
        }

        // Playing lasts the clip's length (scaled by pitch) of game time, or until Stop when looping.
        public bool isPlaying
        {
            get
            {
                if (!playing || _clip == null)
                    return false;
                if (loop || pitch == 0f)
                    return true;
                return Time.time - startTime < _clip.length / Math.Abs(pitch);
            }
        }

        public void Play()
        {
            if (_clip == null)
                return;
            playing = true;
            startTime = Time.time;
        }

        public void Stop()
        {
            playing = false;
        }

        private void OnEnable()
        {
            if (playOnAwake && _clip != null)
                Play();
        }

        // A disabled or deactivated source stops, as in Unity.
        private void OnDisable()
        {
            playing = false;
        }
    }
}
