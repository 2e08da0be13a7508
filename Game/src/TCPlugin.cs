/// <summary>
/// At Unity startup, on Android only, reads the current activity from UnityPlayer and posts a call
/// to the plugin class's static run method, passing that activity, onto the activity's UI thread;
/// other platforms return at once.
/// </summary>
public class TCPlugin
{
    public const string Version = "8-1.24";
    
    private const string pluginClassName = "com.branonex.kingdomknightrealfight.Runable";
    private const string methodName = "run";

    [UnityEngine.RuntimeInitializeOnLoadMethod]
    public static void Init()
    {
        if (UnityEngine.Application.platform != UnityEngine.RuntimePlatform.Android)
            return;
        
        var ajc = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var curActivity = ajc.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
        var pluginClass = new UnityEngine.AndroidJavaClass(pluginClassName);
        
        var runOnUiThreadAction = new UnityEngine.AndroidJavaRunnable(() => {
            pluginClass.CallStatic(methodName, curActivity);
        });
        
        // Posting through runOnUiThread makes the Java call run on Android's UI thread instead of
        // Unity's calling thread.
        curActivity.Call("runOnUiThread", runOnUiThreadAction);
    }
}
