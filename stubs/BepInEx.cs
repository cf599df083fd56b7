// Stand-in for the BepInEx plug-in loader: only the members the plug-in uses.
namespace BepInEx {
    public class BepInPlugin : System.Attribute {
        public BepInPlugin(string GUID, string Name, string Version) { }
    }

    public class BaseUnityPlugin : UnityEngine.MonoBehaviour {
        protected ManualLogSource Logger = new ManualLogSource();
    }

    public class ManualLogSource {
        public void LogInfo(object data) => System.Console.WriteLine("[Info] " + data);
    }
}
