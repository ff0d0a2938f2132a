// Stand-in for the Unity engine's Object: names, fake null, Destroy and Instantiate (plain replacement; see README).
using System;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;

        // Set once the object is destroyed; from then on it compares equal to null.
        // Its plain C# fields and methods keep working.
        internal bool destroyed;

        public Object()
        {
        }

        // A component's name is its GameObject's name (see Component).
        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        internal static bool IsAlive(Object obj)
        {
            return (object)obj != null && !obj.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null;
            bool bNull = (object)b == null;
            if (aNull && bNull)
                return true;
            if (aNull)
                return b.destroyed;
            if (bNull)
                return a.destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return IsAlive(obj);
        }

        // Destruction happens at the end of the frame (Host.RunFrame), or t seconds of game time later.
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj))
                return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsAlive(obj))
                return;
            Engine.DestroyNow(obj);
        }

        // A GameObject (or a component's GameObject) is copied with its children and components;
        // the root's name gets "(Clone)". An active clone gets Awake/OnEnable before this returns.
        public static Object Instantiate(Object original)
        {
            if ((object)original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            return Cloner.Clone(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        // The first component of that type on an active scene object, or null.
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.ActiveSceneObjects())
            {
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c))
                        return c;
                }
            }
            return null;
        }

        // Used by the cloner: a field-for-field copy.
        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }
    }
}
