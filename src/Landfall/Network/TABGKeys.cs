namespace Landfall.Network {

    /// <summary>
    /// This class holds the keys that is mapped in the cloud server while being in the queue.
    /// </summary>
    public class TABGKeys {
        const string _AUTO_REGION_KEY = "AUTO_REGION";
        const string _REGION_KEY = "REGION";
        const string _MATCHMODE_KEY = "MATCHMODE";
        const string _GAMEMODE_KEY = "GAMEMODE";
        const string _MAP_KEY = "MAP";
        
        public static string AUTO_REGION_KEY { get { return _AUTO_REGION_KEY; } }
        public static string REGION_KEY { get { return _REGION_KEY; } }
        public static string MATCHMODE_KEY { get { return _MATCHMODE_KEY; } }
        public static string GAMEMODE_KEY { get { return _GAMEMODE_KEY; } }
        public static string MAP_KEY { get { return _MAP_KEY; } }
    }
}
