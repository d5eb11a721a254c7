/*
 * Turns records into text and stores it as one password-protected zip entry in the app's
 * persistent data folder. The text nests three separators: STR_SEP between records, SEP between
 * the fields of a record, and ARRAY_SEP between the items of an array field. Saving runs
 * listToString and then saveToFile. Loading runs readFromFile or readFromStream to get the record
 * lines, then stringToArray and the array parsers on each line.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System;

[System.Serializable]
public abstract class SavedData
{
    /// <summary>
    /// Passed as the zip password on every save and every read, so both sides must use the same
    /// value.
    /// </summary>
    private const string magic = "Zalvitro3Zalvitro";
    private const string entryName = "EP_Zalvitro";

    public const char STR_SEP = '\n';
    protected const char SEP = (char)1;
    protected const char ARRAY_SEP = (char)2;

    public virtual void setFromString(string str) {} // only records read back from a file set it

    protected SavedData()
    {
    }

    public static string[] stringToArray(string str)
    {
        return str.Split(new[] { SEP });
    }

    /// <summary>
    /// Joins each record's ToString() with STR_SEP and adds no trailing separator: records "a" and
    /// "b" give "a\nb", and an empty list gives an empty string.
    /// </summary>
    public static string listToString<T>(List<T> list) where T : SavedData
    {
        var sb = new StringBuilder(777);
        int i = 0;

        foreach (SavedData sd in list)
        {
            if (i++ > 0)
            {
                sb.Append(STR_SEP);
            }

            sb.Append(sd.ToString());
        }

        return sb.ToString();
    }

    /// <summary>
    /// Failures are only logged, so the caller cannot tell from this method whether the file was
    /// written.
    /// </summary>
    public static void saveToFile(string str, string fileName)
    {
        string fullFileName = getFullFileName(fileName);
        try
        {
            Zipper2.saveToFile(fullFileName, str, entryName, magic);
        }
        catch (Exception e)
        {
            Debug.LogError("Can't save file " + fullFileName + ".\n" + e.Message);
        }
    }

    public static string[] readFromFile(string fileName)
    {
        return readFromFile(fileName, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// Returns null both when the file does not exist and when any exception occurs while reading
    /// or splitting; only the exception case is logged.
    /// </summary>
    public static string[] readFromFile(string fileName, StringSplitOptions mode)
    {
        string fullFileName = getFullFileName(fileName);

        FileInfo fi = new FileInfo(fullFileName);

        if (fi != null && fi.Exists)
        {
            try
            {
                string str = Zipper2.readFile(fullFileName, entryName, magic);
                return str.Split(new[] { STR_SEP }, mode);
            }
            catch (Exception e)
            {
                Debug.LogError(e);

                return null;
            }
        }

        return null;
    }

    /// <summary>
    /// Zipper2 closes the zip with IsStreamOwner set, so the given stream is closed when this
    /// returns.
    /// </summary>
    public static string[] readFromStream(Stream stream)
    {
        try
        {
            string str = Zipper2.readFile(stream, entryName, magic);
            return str.Split(new[] { STR_SEP }, StringSplitOptions.RemoveEmptyEntries);
        }
        catch (Exception e)
        {
            Debug.LogError(e);

            return null;
        }
    }

    public static string getFullFileName(string fileName)
    {
        return getPersistentPath() + '/' + fileName;
    }

    public static string getPersistentPath()
    {
        return Application.persistentDataPath;
    }

    public static string arrayToString(string[] strings)
    {
        var sb = new StringBuilder(777);
        int i = 0;

        foreach (string str in strings)
        {
            // Separator goes before every item but the first, so {"", "x"} becomes "\u0002x" and
            // reads back as two items.
            if (i++ > 0)
            {
                sb.Append(ARRAY_SEP);
            }

            sb.Append(str);
        }

        return sb.ToString();
    }

    public static string arrayToString(int[] ints)
    {
        var sb = new StringBuilder(777);

        foreach (int i in ints)
        {
            if (sb.Length > 0)
            {
                sb.Append(ARRAY_SEP);
            }

            sb.Append(i);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Each item goes through int.Parse, so an empty string, which splits into one empty item,
    /// throws a FormatException.
    /// </summary>
    public static int[] stringToIntArray(string str)
    {
        string[] strings = str.Split(new[] { ARRAY_SEP });
        int[] ints = new int[strings.Length];
        for (int i = 0; i < ints.Length; i++)
        {
            ints[i] = int.Parse(strings[i]);
        }

        return ints;
    }

    /// <summary>
    /// An empty string comes back as one empty item, so an empty array written with arrayToString
    /// reads back with length one.
    /// </summary>
    public static string[] stringToStringArray(string str)
    {
        return str.Split(new[] { ARRAY_SEP });
    }
}
