// Stand-in for UnityEngine.TextAsset (the Unity engine is not here): the contents of a text or binary file.
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
        public TextAsset(byte[] bytes) { data = bytes ?? new byte[0]; }

        public byte[] bytes => data;
        // A UTF-8 byte order mark is not part of the text.
        public string text => Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
        public override string ToString() => text;
    }
}
