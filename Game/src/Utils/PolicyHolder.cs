using UnityEngine;

namespace Utils
{
    public class PolicyHolder : ScriptableObject
    {
        public struct Links
        {
            public string youtube;
        }

        public string youtube;

        private static PolicyHolder instance;

        /// <summary>
        /// The links from the settings file; empty when the file is missing.
        /// </summary>
        public static Links Struct
        {
            get
            {
                if (!instance)
                    instance = Resources.Load<PolicyHolder>("PolicyHolder");

                return new Links { youtube = instance ? instance.youtube : string.Empty };
            }
        }
    }
}
