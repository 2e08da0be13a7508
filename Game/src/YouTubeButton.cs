/*
 * Button that shows or hides itself by YoutubeEvents state and opens the configured YouTube link.
 */
using UnityEngine;

public class YouTubeButton : MonoBehaviour
{
    void Awake()
    {
        // Subscribing in Awake keeps the handler attached while the object is inactive, so a reset
        // can reactivate it.
        YoutubeEvents.OnResetYoutube += OnReset;
    }

    void OnEnable()
    {
        OnReset(YoutubeEvents.Youtube);
    }

    void OnReset(bool state)
    {
        gameObject.SetActive(state);
    }

    public void OpenUrlYouTube()
    {
        Application.OpenURL(Utils.PolicyHolder.Struct.youtube);
    }

    void OnDestroy()
    {
        YoutubeEvents.OnResetYoutube -= OnReset;
    }
}
