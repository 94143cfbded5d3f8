// Stand-in for Unity's Android bridge. Nothing reaches Java here: each call is logged as
// "android: <class>.<method>(<args>)" and recorded in Calls; a call returning an object returns a
// new stand-in object, other returns are the type's default.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>Every call made through the bridge, as logged.</summary>
        public static List<string> Calls = new List<string>();
        internal readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        static string Show(object a) => a switch
        {
            string s => "\"" + s + "\"",
            AndroidJavaObject o => o.className,
            AndroidJavaProxy p => p.javaInterface,
            _ => a?.ToString() ?? "null",
        };

        T Record<T>(string member)
        {
            string call = className + "." + member;
            Calls.Add(call);
            Debug.Log("android: " + call);
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + member.Split('(')[0]) : default;
        }

        static string Args(object[] args) => "(" + string.Join(", ", args.Select(Show)) + ")";
        public void Call(string methodName, params object[] args) => Record<object>(methodName + Args(args));
        public T Call<T>(string methodName, params object[] args) => Record<T>(methodName + Args(args));
        public T CallStatic<T>(string methodName, params object[] args) => Record<T>(methodName + Args(args));
        public T GetStatic<T>(string fieldName) => Record<T>(fieldName);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }
    }
}
