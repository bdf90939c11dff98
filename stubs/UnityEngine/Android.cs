// A plain stand-in for the phone's Android runtime (AndroidJavaClass, AndroidJavaObject): each call
// prints its class, method and arguments and returns a stand-in object (any other result is the
// type's default), so code that calls Android runs to its end.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Print("new", args);
        }

        protected AndroidJavaObject(string className, bool quiet) { this.className = className; }

        void Print(string member, object[] args)
        {
            Console.WriteLine("Android: " + className + "." + member + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a is AndroidJavaObject j ? j.className : Convert.ToString(a))) + ")");
        }

        T Result<T>(string member)
        {
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(className + "." + member, true);
            return default(T);
        }

        public void Call(string methodName, params object[] args) { Print(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Print(methodName, args); return Result<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) { Print(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Print(methodName, args); return Result<T>(methodName); }
        public T Get<T>(string fieldName) { Print(fieldName, null); return Result<T>(fieldName); }
        public T GetStatic<T>(string fieldName) { Print(fieldName, null); return Result<T>(fieldName); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
