// Stand-in for Normcore (Normal.Realtime), the game's networking: only the members the plug-in uses.
namespace Normal.Realtime {
    public class RealtimeModel {
        public bool isFreshModel;
    }
}
