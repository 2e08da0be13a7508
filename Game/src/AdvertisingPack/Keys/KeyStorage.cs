/*
 * Looks up string keys by id in a KeyStorage asset that is loaded from Resources and cached in a
 * static field. GetKey returns the first entry whose id matches exactly, skipping null entries. A
 * missing asset is tried again on the next call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdvertisingPack.Keys
{
    public class KeyStorage : ScriptableObject
    {
        [Serializable]
        public class Entry
        {
            public string id;
            public string key;
        }

        public List<Entry> keys = new List<Entry>();

        private static KeyStorage instance;

        /// <summary>
        /// The key stored under id, or null when the file or the id is missing.
        /// </summary>
        public static string GetKey(string id)
        {
            if (!instance)
                instance = Resources.Load<KeyStorage>("KeyStorage");

            if (!instance || instance.keys == null)
                return null;

            foreach (var entry in instance.keys)
            {
                if (entry != null && entry.id == id)
                    return entry.key;
            }

            return null;
        }
    }
}
