// Stand-in for the Unity engine's Microphone: one device that records silence (plain replacement; see README).
using System.Diagnostics;

namespace UnityEngine
{
    public static class Microphone
    {
        private static AudioClip recording;
        private static bool looping;
        private static readonly Stopwatch clock = new Stopwatch();

        public static string[] devices
        {
            get { return new string[] { "Stand-in microphone" }; }
        }

        // Starts recording into a silent clip of lengthSec * frequency samples.
        // deviceName null or empty means the default (the only) device; another name (a device that
        // is gone) records nothing and gives null, as in Unity.
        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            if (!string.IsNullOrEmpty(deviceName) && deviceName != devices[0])
            {
                recording = null;
                return null;
            }
            recording = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            looping = loop;
            clock.Restart();
            return recording;
        }

        // The sample the recording has reached. It advances with the wall clock, not the game clock:
        // callers busy-wait on it between frames.
        public static int GetPosition(string deviceName)
        {
            if (recording == null || recording.samples == 0)
                return 0;
            long position = (long)(clock.Elapsed.TotalSeconds * recording.frequency);
            if (looping)
                return (int)(position % recording.samples);
            if (position >= recording.samples)
                return recording.samples;
            return (int)position;
        }

        public static void End(string deviceName)
        {
            recording = null;
            clock.Stop();
        }
    }
}
