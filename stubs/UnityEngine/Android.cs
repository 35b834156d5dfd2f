// Stand-in for UnityEngine (engine not available here): the JNI bridge to Java classes. There is no JVM:
// each call writes one log line and returns the default value.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_className;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_className = className;
        }

        protected void LogCall(string method, object[] args)
        {
            Debug.Log("AndroidJava: " + m_className + "." + method + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a == null ? "null" : a.ToString())) + ")");
        }

        public void CallStatic(string methodName, params object[] args) { LogCall(methodName, args); }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            LogCall(methodName, args);
            return default(T);
        }

        public T GetStatic<T>(string fieldName) { return default(T); }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
