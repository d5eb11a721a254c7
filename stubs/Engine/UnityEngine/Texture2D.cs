// Stand-in for UnityEngine.Texture2D (the Unity engine is not here): keeps its size and the image bytes it was given.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        byte[] data;

        public Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        // Takes the size from a PNG or JPEG header as the engine does on decoding; other bytes fail and leave the texture as it was.
        public bool LoadImage(byte[] bytes)
        {
            if (bytes == null || !ImageSize(bytes, out int w, out int h)) return false;
            data = bytes; width = w; height = h;
            return true;
        }

        static bool ImageSize(byte[] b, out int w, out int h)
        {
            w = h = 0;
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                w = be(b, 16, 4); h = be(b, 20, 4);
                return w > 0 && h > 0;
            }
            if (b.Length < 4 || b[0] != 0xFF || b[1] != 0xD8) return false;
            for (int i = 2; i + 9 < b.Length;)
            {
                if (b[i] != 0xFF) { i++; continue; }
                int marker = b[i + 1];
                if (marker == 0xFF) { i++; continue; }
                if (marker == 0xD8 || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7)) { i += 2; continue; }
                // SOF0..SOF15 hold the frame size; C4 (DHT), C8 and CC (DAC) are not frames.
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = be(b, i + 5, 2); w = be(b, i + 7, 2);
                    return w > 0 && h > 0;
                }
                i += 2 + be(b, i + 2, 2);
            }
            return false;
        }

        static int be(byte[] b, int at, int n)
        {
            int v = 0;
            for (int i = 0; i < n; i++) v = (v << 8) | b[at + i];
            return v;
        }
    }
}
