// The YouTube switch from the dev settings, and the event that tells the YouTube buttons when it is reset.
using System;

public static class YoutubeEvents
{
    public static bool Youtube;

    /// <summary>
    /// Raised by DevManager once its settings are loaded.
    /// </summary>
    public static Action<bool> OnResetYoutube;
}
