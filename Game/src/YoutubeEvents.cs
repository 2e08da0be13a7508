using System;

public static class YoutubeEvents
{
    public static bool Youtube;

    /// <summary>
    /// Raised by DevManager once its settings are loaded.
    /// </summary>
    public static Action<bool> OnResetYoutube;
}
