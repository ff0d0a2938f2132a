// Stand-in for the Unity engine's Android Java bridge, which fails off Android (plain replacement; see README).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // As in Unity on any other platform, there is no Java VM to reach, so this throws.
        public AndroidJavaObject(string className, params object[] args)
        {
            throw new Exception("JNI: no Java VM; AndroidJavaObject(\"" + className + "\") works only on Android");
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            throw new Exception("JNI: no Java VM; works only on Android");
        }

        public void Call(string methodName, params object[] args)
        {
            throw new Exception("JNI: no Java VM; works only on Android");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
