// Stand-in for the Unity engine's UnityEngine.UI.InputField and UnityEngine.Events.UnityEvent (plain replacement; see README).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            // A copy, so a listener may add listeners without upsetting the loop.
            List<UnityAction<T0>> calls = new List<UnityAction<T0>>(listeners);
            foreach (UnityAction<T0> call in calls)
                call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        private string _text = "";

        public UnityEvent<string> onValueChanged { get; set; } = new UnityEvent<string>();

        // Setting a different text tells onValueChanged, as typing does.
        public string text
        {
            get { return _text; }
            set
            {
                string newText = value ?? "";
                if (newText == _text)
                    return;
                _text = newText;
                onValueChanged.Invoke(_text);
            }
        }
    }
}
