using UnityEngine;

namespace RalraLia
{
    public static class TransformExtension
    {
        /// <summary>
        /// Depth-first search of every descendant by name; null when none matches.
        /// </summary>
        public static Transform FindDeepChild(this Transform parent, string name)
        {
            foreach (Transform child in parent)
            {
                if (child.name == name)
                {
                    return child;
                }
                Transform found = child.FindDeepChild(name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
