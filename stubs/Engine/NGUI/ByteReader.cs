// Stands in for NGUI ByteReader: reads lines, "key = value" dictionaries and CSV rows from UTF-8 bytes.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ByteReader
{
    readonly byte[] mBuffer;
    int mOffset;

    public ByteReader(byte[] bytes) { mBuffer = bytes ?? new byte[0]; }
    public ByteReader(TextAsset asset) : this(asset != null ? asset.bytes : null) { }

    /// <summary>
    /// Blank lines come back as empty strings here, whereas NGUI's parameterless ReadLine skips
    /// them.
    /// </summary>
    public string ReadLine()
    {
        if (mOffset >= mBuffer.Length) return null;
        if (mOffset == 0 && mBuffer.Length >= 3 && mBuffer[0] == 0xEF && mBuffer[1] == 0xBB && mBuffer[2] == 0xBF) mOffset = 3;
        int start = mOffset;
        while (mOffset < mBuffer.Length && mBuffer[mOffset] != '\n') ++mOffset;
        string line = Encoding.UTF8.GetString(mBuffer, start, mOffset - start).TrimEnd('\r');
        ++mOffset;
        return line;
    }

    // "key = value" lines; blank lines and lines starting with "//" are skipped.
    public Dictionary<string, string> ReadDictionary()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        string line;
        while ((line = ReadLine()) != null)
        {
            if (line.StartsWith("//")) continue;
            int eq = line.IndexOf('=');
            if (eq <= 0) continue;
            dict[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
        }
        return dict;
    }

    // One CSV row: comma-separated fields, quoted fields may hold commas, doubled quotes and newlines.
    public List<string> ReadCSV()
    {
        string line = ReadLine();
        if (line == null) return null;
        List<string> fields = new List<string>();
        StringBuilder sb = new StringBuilder();
        bool quoted = false;
        for (int i = 0; ; ++i)
        {
            if (i >= line.Length)
            {
                if (!quoted) break;
                string more = ReadLine();
                if (more == null) break;
                sb.Append('\n');
                line = more;
                i = -1;
                continue;
            }
            char c = line[i];
            if (quoted)
            {
                if (c != '"') sb.Append(c);
                else if (i + 1 < line.Length && line[i + 1] == '"') { sb.Append('"'); ++i; }
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { fields.Add(sb.ToString()); sb.Clear(); }
            else sb.Append(c);
        }
        fields.Add(sb.ToString());
        return fields;
    }
}
