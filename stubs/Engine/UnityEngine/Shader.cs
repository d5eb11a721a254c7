// Stand-in for UnityEngine.Shader (the Unity engine is not here): global shader keywords are only remembered.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly HashSet<string> keywords = new HashSet<string>();

        public static void EnableKeyword(string keyword) => keywords.Add(keyword);
        public static void DisableKeyword(string keyword) => keywords.Remove(keyword);
    }
}
