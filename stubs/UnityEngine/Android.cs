// Stand-in for the engine's Android bridge: a device stand-in. The activity runs runOnUiThread's runnable; other calls write a line; calls that must bring a value back from the device throw.
using System;
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject
    {
        protected readonly string className;

        /// <summary>
        /// The arguments are ignored here; Unity passes them to the Java class's constructor.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        string Line(string method, object[] args) => "java: " + className + "." + method + "(" + string.Join(", ", args.Select(a => a?.ToString())) + ")";

        static Exception NoDevice(string what) => new InvalidOperationException("java: no device to answer " + what);

        public void Call(string methodName, params object[] args)
        {
            // Runs the runnable at once, on any object; a device's activity posts it to the
            // Android UI thread.
            if (methodName == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable run)
                run();
            else
                Engine.Write(Line(methodName, args));
        }

        public T Call<T>(string methodName, params object[] args) => throw NoDevice(className + "." + methodName);

        public void CallStatic(string methodName, params object[] args) => Engine.Write(Line(methodName, args));

        public T CallStatic<T>(string methodName, params object[] args) => throw NoDevice(className + "." + methodName);

        public T Get<T>(string fieldName) => throw NoDevice(className + "." + fieldName);

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            throw NoDevice(className + "." + fieldName);
        }

        public override string ToString() => className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
