// Stand-in for NGUI's EventDelegate: a method named on a target (found by reflection) or a plain callback, as kept in the widgets' event lists.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    // One argument of the method: obj is passed as its value.
    [Serializable]
    public class Parameter
    {
        public UnityEngine.Object obj;
        public Type expectedType = typeof(void);

        public object value
        {
            get { return obj; }
        }
    }

    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [SerializeField] Parameter[] mParameters;

    [NonSerialized] Callback mCallback;
    [NonSerialized] MethodInfo mMethod;
    [NonSerialized] bool mParametersSized;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    // On first use the array is sized to the target method's parameter list.
    public Parameter[] parameters
    {
        get
        {
            if (!mParametersSized)
            {
                mParametersSized = true;
                MethodInfo method = FindMethod();
                ParameterInfo[] infos = method != null ? method.GetParameters() : new ParameterInfo[0];
                if (mParameters == null || mParameters.Length != infos.Length)
                {
                    mParameters = new Parameter[infos.Length];
                    for (int i = 0; i < infos.Length; i++)
                    {
                        mParameters[i] = new Parameter();
                        mParameters[i].expectedType = infos[i].ParameterType;
                    }
                }
            }
            return mParameters;
        }
    }

    // Calls the callback, or the method on its target with the parameters' values.
    // Returns false when there is nothing to call (no target, or it was destroyed).
    public bool Execute()
    {
        if (mCallback != null)
        {
            mCallback();
            return true;
        }
        if (mTarget == null)
            return false;
        MethodInfo method = FindMethod();
        if (method == null)
        {
            Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
            return false;
        }

        Parameter[] ps = parameters;
        ParameterInfo[] infos = method.GetParameters();
        object[] args = new object[infos.Length];
        for (int i = 0; i < infos.Length; i++)
        {
            object arg = ps[i] != null ? ps[i].value : null;
            if (arg == null && infos[i].ParameterType.IsValueType)
                arg = Activator.CreateInstance(infos[i].ParameterType);
            args[i] = arg;
        }
        method.Invoke(mTarget, args);
        return true;
    }

    // Runs each delegate; an exception in one is logged and the rest still run.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        for (int i = 0; i < list.Count; i++)
        {
            EventDelegate del = list[i];
            if (del == null)
                continue;
            try
            {
                del.Execute();
            }
            catch (Exception e)
            {
                Exception cause = (e is TargetInvocationException && e.InnerException != null) ? e.InnerException : e;
                Debug.LogError(cause.ToString());
            }
        }
    }

    // Adds a delegate for the callback unless the list has one already.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        for (int i = 0; i < list.Count; i++)
        {
            EventDelegate del = list[i];
            if (del != null && del.mCallback != null && del.mCallback.Equals(callback))
                return del;
        }
        EventDelegate added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    // Adds a copy of ev (with its parameters) unless the list has one for the same target and method.
    public static EventDelegate Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (ev.mCallback != null)
            return Add(list, ev.mCallback);
        for (int i = 0; i < list.Count; i++)
        {
            EventDelegate del = list[i];
            if (del != null && del.mCallback == null && ReferenceEquals(del.mTarget, ev.mTarget) && del.mMethodName == ev.mMethodName)
                return del;
        }
        EventDelegate copy = new EventDelegate(ev.mTarget, ev.mMethodName);
        if (ev.mParameters != null)
            copy.mParameters = (Parameter[])ev.mParameters.Clone();
        list.Add(copy);
        return copy;
    }

    // The first method of that name, from the target's own type down to its bases, private ones included.
    MethodInfo FindMethod()
    {
        if (mMethod != null || ReferenceEquals(mTarget, null) || string.IsNullOrEmpty(mMethodName))
            return mMethod;
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type type = mTarget.GetType(); type != null && mMethod == null; type = type.BaseType)
        {
            MethodInfo[] methods = type.GetMethods(flags);
            for (int i = 0; i < methods.Length; i++)
            {
                if (methods[i].Name == mMethodName)
                {
                    mMethod = methods[i];
                    break;
                }
            }
        }
        return mMethod;
    }
}
