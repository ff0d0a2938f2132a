// Stand-in for the Unity engine's MonoBehaviour: the script base class with coroutines (plain replacement; see README).
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Unity's immediate-mode GUI is not modelled; the flag is only stored.
        public bool useGUILayout = true;

        public static void print(object message)
        {
            Debug.Log(message);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        // The method is looked up by name (private and base-class methods too); its body runs at once up to
        // its first yield. Only coroutines started this way can be stopped by name.
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Messages.Find(GetType(), methodName, 1);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!CanStartCoroutine())
                return null;
            object[] args = method.GetParameters().Length == 1 ? new object[] { value } : null;
            IEnumerator routine = (IEnumerator)method.Invoke(this, args);
            return Coroutine.Start(this, methodName, routine);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null || !CanStartCoroutine())
                return null;
            return Coroutine.Start(this, null, routine);
        }

        // Stops the coroutines started by this name; one that stops itself still finishes its current step.
        public void StopCoroutine(string methodName)
        {
            Coroutine.Stop(this, methodName, null);
        }

        // Stops the coroutine running this very enumerator (a fresh enumerator matches nothing).
        public void StopCoroutine(IEnumerator routine)
        {
            if (routine != null)
                Coroutine.Stop(this, null, routine);
        }

        public void StopAllCoroutines()
        {
            Coroutine.Stop(this, null, null);
        }

        private bool CanStartCoroutine()
        {
            if (destroyed || !go.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return false;
            }
            return true;
        }
    }
}
