/*
 * Writes tagged messages to the Unity console, prefixed with the calling method's name. Plain logs
 * depend on Settings.ShowLog, while warnings and errors always print.
 */
namespace ZALNENOR.AssetProtection.Logging {
  internal static class Logger {
    public static void Log( string _Method, string _Message ) {
      
      if( !Settings.ShowLog ) return;
      
      UnityEngine.Debug.Log("[ZALNENOR.AP][" + _Method + "]" + _Message);
    }

    public static void LogWarning(string _Method, string _Message) {
      UnityEngine.Debug.LogWarning("[ZALNENOR.AP][" + _Method + "]" + _Message);
    }

    public static void LogError( string _Method, string _Message ) {
      UnityEngine.Debug.LogError("[ZALNENOR.AP][" + _Method + "]" + _Message);
    }

  }
}
