/*
 * Wraps SharpZipLib for two jobs: storing one string as a single UTF-8 zip entry and reading it
 * back, and packing or unpacking whole files. Every archive is opened with Zip64 turned off and
 * uses the password passed in. Each method sets IsStreamOwner before closing, so the underlying
 * FileStream or the caller's stream closes with the archive. The extract methods share
 * getEntryLocalName to place each entry under a target directory and skip entries that resolve
 * elsewhere. The two IEnumerator variants pause after large entries so the work can be spread over
 * frames.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using ICSharpCode.SharpZipLib.Core;
using System.Collections;
using System.Text;

public class Zipper2
{
    /// <summary>
    /// Compression level used by zipFiles, on SharpZipLib's 0 to 9 scale; saveToFile passes the
    /// same value as a literal.
    /// </summary>
    private const int RESOURCES_COMPRESSION = 7;
    /// <summary>
    /// Size of the copy buffer, 1 MiB, allocated once per call and reused for every entry.
    /// </summary>
    private const int COPY_BUFFER = 1024 * 1024;

    /// <summary>
    /// Resolves entryName against directory, or the current directory when that is empty, and
    /// returns the absolute path, or null when the result lands outside it. The prefix gets a
    /// trailing separator so that a sibling like "data2" cannot pass for "data". With base
    /// "/d/data", "a/b.txt" gives "/d/data/a/b.txt" and "../x.txt" gives null.
    /// </summary>
    private static string getEntryLocalName(string directory, string entryName)
    {
        string baseDir = Path.GetFullPath(String.IsNullOrEmpty(directory) ? "." : directory);
        string fullName = Path.GetFullPath(Path.Combine(baseDir, entryName));
        string prefix = baseDir;
        if (!prefix.EndsWith(Path.DirectorySeparatorChar.ToString()) && !prefix.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
        {
            prefix += Path.DirectorySeparatorChar;
        }

        if (!fullName.StartsWith(prefix, StringComparison.Ordinal))
        {
            return null;
        }

        return fullName;
    }

    /// <summary>
    /// Writes str as UTF-8 into a new archive at fileName, replacing any existing file, with one
    /// entry named entryName. Size is taken from the encoded byte count, not the character count,
    /// because UTF-8 can use several bytes per character.
    /// </summary>
    public static void saveToFile(string fileName, string str, string entryName, string password)
    {
        FileStream fs = File.Create(fileName);
        ZipOutputStream zipStream = new ZipOutputStream(fs);
        try
        {
            zipStream.SetLevel(7);
            zipStream.Password = password;
            zipStream.UseZip64 = UseZip64.Off;

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(str);
            ZipEntry entry = new ZipEntry(entryName);
            entry.Size = bytes.Length;

            zipStream.PutNextEntry(entry);
            zipStream.Write(bytes, 0, bytes.Length);
            zipStream.CloseEntry();
        }
        finally
        {
            // With IsStreamOwner true, Close also closes the FileStream from File.Create, even
            // when writing failed.
            zipStream.IsStreamOwner = true;
            zipStream.Close();
        }
    }

    public static string readFile(string fileName, string entryName, string password)
    {
        return readFile(File.OpenRead(fileName), entryName, password);
    }

    /// <summary>
    /// Returns the entry decoded as UTF-8, or null when the archive has no entry named entryName;
    /// the whole entry is read into memory first.
    /// </summary>
    public static string readFile(Stream strm, string entryName, string password)
    {
        ZipFile zipFile = null;
        try
        {
            zipFile = new ZipFile(strm);
            zipFile.Password = password;
            zipFile.UseZip64 = UseZip64.Off;

            ZipEntry entry = zipFile.GetEntry(entryName);
            if (entry == null)
            {
                return null;
            }

            Stream zipStream = zipFile.GetInputStream(entry);

            byte[] buffer = new byte[1024];
            MemoryStream ms = new MemoryStream(buffer.Length);
            StreamUtils.Copy(zipStream, ms, buffer);
            byte[] bb = ms.ToArray();
            buffer = null;
            ms.Close();
            ms = null;

            string str = System.Text.Encoding.UTF8.GetString(bb);
            bb = null;

            return str;
        }
        finally
        {
            // Closing with IsStreamOwner set also closes strm, so callers get their stream back
            // closed whether or not reading succeeded.
            if (zipFile != null)
            {
                zipFile.IsStreamOwner = true;
                zipFile.Close();
            }
        }
    }

    /// <summary>
    /// Stores each existing file under its bare name, dropping any directory part, and skips paths
    /// that do not exist without error. Each entry's time and size come from the file's last write
    /// time and length.
    /// </summary>
    public static void zipFiles(string zipFileName, string[] fileNames, string password = null)
    {
        ZipOutputStream zipStream = null;
        try
        {
            FileStream fs = File.Create(zipFileName);
            zipStream = new ZipOutputStream(fs);
            zipStream.SetLevel(RESOURCES_COMPRESSION);
            zipStream.Password = password;
            zipStream.UseZip64 = UseZip64.Off;

            byte[] buffer = new byte[COPY_BUFFER];
            foreach (string fileName in fileNames)
            {
                FileInfo fi = new FileInfo(fileName);
                if (fi.Exists)
                {
                    string entryName = ZipEntry.CleanName(fi.Name);
                    ZipEntry entry = new ZipEntry(entryName);

                    entry.DateTime = fi.LastWriteTime;

                    entry.Size = fi.Length;

                    zipStream.PutNextEntry(entry);

                    using (FileStream streamReader = File.OpenRead(fileName))
                    {
                        StreamUtils.Copy(streamReader, zipStream, buffer);
                    }
                    zipStream.CloseEntry();
                }
            }
        }
        finally
        {
            if (zipStream != null)
            {
                zipStream.IsStreamOwner = true;
                zipStream.Close();
            }
        }
    }

    /// <summary>
    /// Returns the decompressed bytes of entryName, or of the first entry when no name is given, as
    /// a MemoryStream. Returns null when that entry is missing or is a directory. The copy leaves
    /// the stream's position at its end.
    /// </summary>
    public static Stream unzipFile(string zipFileName, string entryName = null, string password = null)
    {
        ZipFile zipFile = null;
        try
        {
            FileStream fs = File.OpenRead(zipFileName);
            zipFile = new ZipFile(fs);
            zipFile.UseZip64 = UseZip64.Off;
            if (!String.IsNullOrEmpty(password))
            {
                zipFile.Password = password;
            }

            ZipEntry entry = null;
            if (!String.IsNullOrEmpty(entryName))
            {
                entry = zipFile.GetEntry(entryName);
            }
            else
            {
                entry = zipFile[0];
            }

            if ((entry == null) || (!entry.IsFile))
            {
                return null;
            }

            byte[] buffer = new byte[COPY_BUFFER];
            Stream zipStream = zipFile.GetInputStream(entry);
            Stream fileStream = new MemoryStream();
            StreamUtils.Copy(zipStream, fileStream, buffer);
            return fileStream;
        }
        finally
        {
            // Closing the zip here does not affect the returned MemoryStream, which holds its own
            // bytes.
            if (zipFile != null)
            {
                zipFile.IsStreamOwner = true;
                zipFile.Close();
            }
        }
    }

    /// <summary>
    /// Extracts every file entry under destinationDirectory, recreating its subfolders and
    /// overwriting files of the same name. Directory entries, and entries that resolve outside the
    /// directory, are skipped.
    /// </summary>
    public static void unzipAllFiles(string zipFileName, string destinationDirectory, string password = null)
    {
        ZipFile zipFile = null;
        try
        {
            FileStream fs = File.OpenRead(zipFileName);
            zipFile = new ZipFile(fs);
            zipFile.UseZip64 = UseZip64.Off;
            if (!String.IsNullOrEmpty(password))
            {
                zipFile.Password = password;
            }

            byte[] buffer = new byte[COPY_BUFFER];
            foreach (ZipEntry entry in zipFile)
            {
                if (!entry.IsFile)
                {
                    continue;
                }

                string entryFullName = entry.Name;

                // Null here means the entry path, for example one containing "../", would land
                // outside destinationDirectory.
                string entryLocalName = getEntryLocalName(destinationDirectory, entryFullName);
                if (entryLocalName == null)
                {
                    continue;
                }
                string directoryName = Path.GetDirectoryName(entryLocalName);
                if (!String.IsNullOrEmpty(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }

                using (Stream zipStream = zipFile.GetInputStream(entry))
                {
                    using (FileStream streamWriter = File.Create(entryLocalName))
                    {
                        StreamUtils.Copy(zipStream, streamWriter, buffer);
                        streamWriter.Close();
                    }

                    zipStream.Close();
                }
            }
        }
        finally
        {
            if (zipFile != null)
            {
                zipFile.IsStreamOwner = true;
                zipFile.Close();
            }
        }
    }

    /// <summary>
    /// Does the same extraction as unzipAllFiles, but as an iterator. After writing any entry whose
    /// recorded size is at least 10,240 bytes it yields, so a Unity coroutine resumes on the next
    /// frame. The finally block, and with it the archive's close, runs when iteration finishes or
    /// the enumerator is disposed.
    /// </summary>
    public static IEnumerator unzipAllFilesC(string zipFileName, string destinationDirectory, string password = null)
    {
        ZipFile zipFile = null;
        try
        {
            FileStream fs = File.OpenRead(zipFileName);
            zipFile = new ZipFile(fs);
            zipFile.UseZip64 = UseZip64.Off;
            if (!String.IsNullOrEmpty(password))
            {
                zipFile.Password = password;
            }

            byte[] buffer = new byte[COPY_BUFFER];
            foreach (ZipEntry entry in zipFile)
            {
                if (!entry.IsFile)
                {
                    continue;
                }
                string entryFullName = entry.Name;

                string entryLocalName = getEntryLocalName(destinationDirectory, entryFullName);
                if (entryLocalName == null)
                {
                    continue;
                }
                string directoryName = Path.GetDirectoryName(entryLocalName);
                if (!String.IsNullOrEmpty(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }

                using (Stream zipStream = zipFile.GetInputStream(entry))
                {
                    using (FileStream streamWriter = File.Create(entryLocalName))
                    {
                        StreamUtils.Copy(zipStream, streamWriter, buffer);
                        streamWriter.Close();
                    }

                    zipStream.Close();

                    // Size is the uncompressed size; smaller files are written back to back
                    // without yielding.
                    if (entry.Size >= 1024 * 10)
                    {
                        yield return null;
                    }
                }
            }
        }
        finally
        {
            if (zipFile != null)
            {
                zipFile.IsStreamOwner = true;
                zipFile.Close();
            }
        }
    }

    /// <summary>
    /// Works like unzipAllFilesC, except that entries whose names end in ".jpg" or ".png" go under
    /// texturesDirectory and all others go under destinationDirectory.
    /// </summary>
    public static IEnumerator unzipAllFilesByTypes(string zipFileName, string destinationDirectory, string texturesDirectory, string password = null)
    {
        ZipFile zipFile = null;
        try
        {
            FileStream fs = File.OpenRead(zipFileName);
            zipFile = new ZipFile(fs);
            zipFile.UseZip64 = UseZip64.Off;
            if (!String.IsNullOrEmpty(password))
            {
                zipFile.Password = password;
            }

            byte[] buffer = new byte[COPY_BUFFER];
            foreach (ZipEntry entry in zipFile)
            {
                if (!entry.IsFile)
                {
                    continue;
                }
                string entryFullName = entry.Name;

                string entryLocalName;
                // The match is case-sensitive, so "a.PNG" goes to destinationDirectory.
                if (entry.Name.EndsWith(".jpg") || entry.Name.EndsWith(".png"))
                {
                    entryLocalName = getEntryLocalName(texturesDirectory, entryFullName);
                }
                else
                {
                    entryLocalName = getEntryLocalName(destinationDirectory, entryFullName);
                }

                if (entryLocalName == null)
                {
                    continue;
                }

                string directoryName = Path.GetDirectoryName(entryLocalName);
                if (!String.IsNullOrEmpty(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }

                using (Stream zipStream = zipFile.GetInputStream(entry))
                {
                    using (FileStream streamWriter = File.Create(entryLocalName))
                    {
                        StreamUtils.Copy(zipStream, streamWriter, buffer);
                        streamWriter.Close();
                    }

                    zipStream.Close();

                    if (entry.Size >= 1024 * 10)
                    {
                        yield return null;
                    }
                }
            }
        }
        finally
        {
            if (zipFile != null)
            {
                zipFile.IsStreamOwner = true;
                zipFile.Close();
            }
        }
    }
}
