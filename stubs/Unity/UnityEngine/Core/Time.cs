// Stand-in for the Unity engine's Time: game time advanced by Host.RunFrame, no sleeping (plain replacement; see README).
namespace UnityEngine
{
    public static class Time
    {
        // Kept as a double so that many small steps add up without drift.
        internal static double timeAsDouble;
        internal static int frameCount;
        private static float _deltaTime;

        public static float time
        {
            get { return (float)timeAsDouble; }
        }

        public static float deltaTime
        {
            get { return _deltaTime; }
        }

        // The same clock as time: the stand-in has no real time of its own.
        public static float realtimeSinceStartup
        {
            get { return (float)timeAsDouble; }
        }

        internal static void Advance(float step)
        {
            frameCount++;
            _deltaTime = step;
            timeAsDouble += step;
        }
    }
}
