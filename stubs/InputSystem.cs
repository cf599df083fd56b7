// Stand-in for Unity's Input System (UnityEngine.InputSystem): only the members the plug-in uses.
namespace UnityEngine.InputSystem {
    public class Keyboard {
        public static Keyboard current;
        public KeyControl f1Key = new KeyControl();
    }

    public class KeyControl {
        public bool wasPressedThisFrame;
    }
}
