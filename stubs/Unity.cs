// Stand-in for the Unity engine (UnityEngine): only the members the plug-in uses.
namespace UnityEngine {
    public class Object {
        public string name;
    }

    public class MonoBehaviour : Object { }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : new() => new T();
    }

    public static class Debug {
        public static void Log(object message) => System.Console.WriteLine(message);
    }
}
