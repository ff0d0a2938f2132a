// Stand-in for the Unity engine's Input and KeyCode (plain replacement; see README).
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        // There is no keyboard here: no key is ever held.
        public static bool GetKey(KeyCode key)
        {
            return false;
        }
    }
}
