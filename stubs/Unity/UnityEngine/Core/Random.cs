// Stand-in for the Unity engine's Random (plain replacement; see README).
namespace UnityEngine
{
    public static class Random
    {
        // max is exclusive; when max <= min the result is min.
        public static int Range(int min, int max)
        {
            if (max <= min)
                return min;
            return System.Random.Shared.Next(min, max);
        }

        // A value between min and max.
        public static float Range(float min, float max)
        {
            return min + (max - min) * System.Random.Shared.NextSingle();
        }
    }
}
