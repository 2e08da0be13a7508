/*
 * Loads a DevSettings asset from Resources and tells waiting callbacks whether it was found. The
 * first listener added creates a persistent Loader object, whose coroutine waits one frame and
 * then calls FinishLoading. FinishLoading publishes the YouTube flag through YoutubeEvents, marks
 * loading done and calls each queued listener with the result. The Loader then destroys itself.
 * GetDelay reads keyed float values from the same cached asset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace AdvertisingPack.Ads
{
    public static class DevManager
    {
        private static readonly List<Action<bool>> listeners = new List<Action<bool>>();
        /// <summary>
        /// No shown code sets this back to false, so loading finishes at most once and later
        /// listeners skip both the queue and the Loader.
        /// </summary>
        private static bool loaded;
        private static bool loadSuccess;
        private static DevSettings settings;
        private static Loader loader;

        /// <summary>
        /// The listener hears once that loading has finished: at once when it already has. The
        /// first call starts loading.
        /// </summary>
        public static void AddOnLoadListener(Action<bool> listener)
        {
            if (listener == null)
                return;

            if (loaded)
            {
                listener(loadSuccess);
                return;
            }

            // The same delegate added twice is queued twice and called twice, since FinishLoading
            // removes one copy per call.
            listeners.Add(listener);

            // Made again if a scene change or reset destroyed it before loading finished.
            if (!loader)
            {
                var go = new GameObject("DevManager", typeof(Loader));
                loader = go.GetComponent<Loader>();
                UnityEngine.Object.DontDestroyOnLoad(go);
            }
        }

        public static void RemoveOnLoadListener(Action<bool> listener)
        {
            listeners.Remove(listener);
        }

        /// <summary>
        /// key's value from the settings, 0 when it is missing. The flag is not used here.
        /// </summary>
        public static float GetDelay(string key, bool flag)
        {
            var current = Settings;
            if (current == null || current.values == null)
                return 0f;

            foreach (var entry in current.values)
            {
                // Null entries are skipped, the match is an exact string comparison, and the first
                // entry with a duplicate key wins.
                if (entry != null && entry.key == key)
                    return entry.value;
            }

            return 0f;
        }

        private static DevSettings Settings
        {
            get
            {
                // A missing asset leaves settings null, so the load is tried again on every
                // access.
                if (!settings)
                    settings = Resources.Load<DevSettings>("DevSettings");

                return settings;
            }
        }

        private static void FinishLoading()
        {
            var current = Settings;
            loadSuccess = current != null;

            // The && operator reads current.youtube only when the asset exists, so a missing asset
            // sets Youtube to false.
            YoutubeEvents.Youtube = loadSuccess && current.youtube;
            if (YoutubeEvents.OnResetYoutube != null)
                YoutubeEvents.OnResetYoutube(YoutubeEvents.Youtube);

            loaded = true;

            // A copy: listeners remove themselves, or each other, while they are called.
            var toCall = new List<Action<bool>>(listeners);
            foreach (var listener in toCall)
            {
                // Remove returns false for a listener that an earlier callback already removed, so
                // that listener is skipped.
                if (listeners.Remove(listener))
                    listener(loadSuccess);
            }
        }

        public class DevSettings : ScriptableObject
        {
            [Serializable]
            public class Value
            {
                public string key;
                public float value;
            }

            public bool youtube;
            public List<Value> values = new List<Value>();
        }

        private class Loader : MonoBehaviour
        {
            private void Awake()
            {
                StartCoroutine(Load());
            }

            private IEnumerator Load()
            {
                yield return null;

                FinishLoading();
                loader = null;
                Destroy(gameObject);
            }
        }
    }
}
