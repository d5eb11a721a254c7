// Stands in for NGUIText: shared text settings and a plain word wrap with fixed-width characters.
using System.Text;
using UnityEngine;

public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
    public enum SymbolStyle { None, Normal, Colored }

    public static Font dynamicFont;
    public static int fontSize = 16;
    public static float fontScale = 1f;
    public static float spacingX;
    public static int regionWidth = 1000000;
    public static int regionHeight = 1000000;
    public static int maxLines;
    public static bool encoding;
    public static SymbolStyle symbolStyle = SymbolStyle.None;
    public static Alignment alignment = Alignment.Left;

    static float charWidth, lineHeight;

    // Derives the per-character metrics from the settings: a character is half the font size wide.
    public static void Update()
    {
        charWidth = fontSize * fontScale * 0.5f + spacingX;
        lineHeight = fontSize * fontScale;
    }

    // Length of text as shown: colour tags such as [FF0000] and [-] take no room when encoding is on.
    static int VisibleLength(string text)
    {
        if (!encoding) return text.Length;
        int n = 0;
        for (int i = 0; i < text.Length; ++i)
        {
            int end = text[i] == '[' ? text.IndexOf(']', i) : -1;
            if (end > i && IsTag(text.Substring(i + 1, end - i - 1))) { i = end; continue; }
            ++n;
        }
        return n;
    }

    static bool IsTag(string s)
    {
        if (s == "-") return true;
        if (s.Length != 6 && s.Length != 8) return false;
        foreach (char c in s) if (!System.Uri.IsHexDigit(c)) return false;
        return true;
    }

    // Breaks text into lines no wider than regionWidth, at spaces where it can; true when every
    // line fits within maxLines and regionHeight.
    public static bool WrapText(string text, out string finalText)
    {
        Update();
        if (string.IsNullOrEmpty(text)) { finalText = ""; return true; }
        int perLine = Mathf.Max(1, Mathf.FloorToInt((regionWidth + spacingX) / Mathf.Max(charWidth, 0.001f)));
        int allowed = Mathf.Max(1, Mathf.FloorToInt(regionHeight / Mathf.Max(lineHeight, 0.001f)));
        if (maxLines > 0) allowed = Mathf.Min(allowed, maxLines);
        StringBuilder sb = new StringBuilder();
        int lines = 0;
        bool fits = true;
        foreach (string para in text.Split('\n'))
        {
            string line = "";
            foreach (string word in para.Split(' '))
            {
                string next = line.Length == 0 ? word : line + " " + word;
                if (VisibleLength(next) <= perLine) { line = next; continue; }
                if (line.Length > 0) { fits &= Emit(sb, line, ref lines, allowed); line = ""; }
                string rest = word;
                while (VisibleLength(rest) > perLine)
                {
                    fits &= Emit(sb, rest.Substring(0, perLine), ref lines, allowed);
                    rest = rest.Substring(perLine);
                }
                line = rest;
            }
            fits &= Emit(sb, line, ref lines, allowed);
        }
        finalText = sb.ToString();
        return fits;
    }

    static bool Emit(StringBuilder sb, string line, ref int lines, int allowed)
    {
        if (lines >= allowed) return false;
        if (lines++ > 0) sb.Append('\n');
        sb.Append(line);
        return true;
    }

    public static Vector2 CalculatePrintedSize(string text)
    {
        Update();
        if (string.IsNullOrEmpty(text)) return Vector2.zero;
        string[] lines = text.Split('\n');
        int longest = 0;
        foreach (string l in lines) longest = Mathf.Max(longest, VisibleLength(l));
        return new Vector2(Mathf.Max(0f, longest * charWidth - spacingX), lines.Length * lineHeight);
    }
}
