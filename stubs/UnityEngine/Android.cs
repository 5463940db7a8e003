// Stand-in for the Unity engine's Android Java bridge (AndroidJavaObject, AndroidJavaClass): there is no Java VM.
// Every call goes through AndroidJavaObject.handler; while no platform stand-in has set it, calls go nowhere and
// return the neutral value (null, 0, false).
using System;

namespace UnityEngine
{
    /// <summary>Answers one Java call: kind is "Call", "CallStatic", "Get", "GetStatic", "Set", "SetStatic" or "new".</summary>
    public delegate object AndroidJavaHandler(AndroidJavaObject target, string kind, string member, Type returnType, object[] args);

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>The one point every Java call goes through; null means no Java world (neutral answers).</summary>
        public static AndroidJavaHandler handler;

        public string className { get; private set; }

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Route(typeof(void), "new", className, args);
        }

        /// <summary>A handle on a Java class itself: nothing is created.</summary>
        protected AndroidJavaObject(string className, bool isClass)
        {
            this.className = className;
        }

        object Route(Type returnType, string kind, string member, object[] args)
        {
            AndroidJavaHandler h = handler;
            return h != null ? h(this, kind, member, returnType, args) : null;
        }

        static T As<T>(object value)
        {
            return value is T ? (T)value : default(T);
        }

        public void Call(string methodName, params object[] args) { Route(typeof(void), "Call", methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return As<T>(Route(typeof(T), "Call", methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Route(typeof(void), "CallStatic", methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Route(typeof(T), "CallStatic", methodName, args)); }
        public T Get<T>(string fieldName) { return As<T>(Route(typeof(T), "Get", fieldName, new object[0])); }
        public void Set<T>(string fieldName, T val) { Route(typeof(void), "Set", fieldName, new object[] { val }); }
        public T GetStatic<T>(string fieldName) { return As<T>(Route(typeof(T), "GetStatic", fieldName, new object[0])); }
        public void SetStatic<T>(string fieldName, T val) { Route(typeof(void), "SetStatic", fieldName, new object[] { val }); }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
