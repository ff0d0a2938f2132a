// Stand-in for the Unity engine's Behaviour: a component that can be enabled and disabled (plain replacement; see README).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool _enabled = true;

        // OnEnable has been sent and OnDisable not yet.
        internal bool enableSent;

        // Start has run.
        internal bool started;

        // On an active object, enabling sends OnEnable and disabling sends OnDisable.
        // Disabling does not stop coroutines.
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (value == _enabled)
                    return;
                _enabled = value;
                if (!awoken || destroyed || !go.IsLive)
                    return;
                if (value && !enableSent)
                {
                    enableSent = true;
                    Messages.Call(this, "OnEnable");
                }
                else if (!value && enableSent)
                {
                    enableSent = false;
                    Messages.Call(this, "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && go.activeInHierarchy; }
        }
    }
}
