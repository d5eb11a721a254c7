/*
 * Checks SavedData and Zipper2 on real files under a persistent data path set per test. Records go
 * through a line format into a password-protected zip and back. Int and string arrays go through
 * their string form. A zip of mixed files is split by extension into a bundle folder and a texture
 * folder.
 */
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class SavedDataTests
{
    public SavedDataTests()
    {
        // xUnit creates a new instance for every test, so each test writes into its own empty
        // folder; that is why missing.dat is sure to be absent.
        EnginePlayer.PersistentDataPath = Directory.CreateTempSubdirectory("saved").FullName;
    }

    [Fact]
    public void RecordsRoundTripThroughThePasswordProtectedZip()
    {
        var list = new List<GooglePurchaseNotification>();
        for (int i = 1; i <= 3; i++)
        {
            list.Add(new GooglePurchaseNotification { UserId = i, SenderUserId = 10 + i, PackageName = "pkg", ProductId = "p" + i, Token = "t" + i, MerchantOrderNumber = "o" + i });
        }
        // Three records become three lines: listToString joins them, and readFromFile splits them
        // again.
        SavedData.saveToFile(SavedData.listToString(list), "gpn.dat");

        string[] lines = SavedData.readFromFile("gpn.dat");
        Assert.Equal(3, lines.Length);
        var back = new GooglePurchaseNotification();
        // Comparing ToString output checks every field setFromString fills; the third line must
        // give UserId 3, SenderUserId 13 and the p3, t3, o3 strings.
        back.setFromString(lines[2]);
        Assert.Equal(list[2].ToString(), back.ToString());

        // The zip entry is encrypted: read without the password it fails.
        using (var zip = new ZipFile(SavedData.getFullFileName("gpn.dat")))
        {
            // No Password is set on this ZipFile, so reading the first byte of the encrypted entry
            // throws.
            Assert.Throws<ZipException>(() => zip.GetInputStream(zip[0]).ReadByte());
        }
    }

    [Fact]
    public void ArraysRoundTripAndAMissingFileReadsAsNull()
    {
        // The -1 shows that negative numbers survive the separator.
        Assert.Equal(new[] { 3, -1, 7 }, SavedData.stringToIntArray(SavedData.arrayToString(new[] { 3, -1, 7 })));
        // Leading and inner empty strings keep their places, so four elements come back, not two.
        Assert.Equal(new[] { "", "a", "", "b" }, SavedData.stringToStringArray(SavedData.arrayToString(new[] { "", "a", "", "b" })));
        // A file that was never written reads as null, not as an empty array.
        Assert.Null(SavedData.readFromFile("missing.dat"));
    }

    [Fact]
    public void BundlesUnzipByTypeAsResourceLoadingUnzipsThem()
    {
        string root = EnginePlayer.PersistentDataPath;
        string src = Path.Combine(root, "in");
        Directory.CreateDirectory(src);
        File.WriteAllBytes(Path.Combine(src, "hero.unity3d"), new byte[20000]);
        File.WriteAllText(Path.Combine(src, "hero.png"), "png");
        string zip = Path.Combine(root, "hero.zip");
        // The list also holds a path with no file behind it.
        Zipper2.zipFiles(zip, new[] { Path.Combine(src, "hero.unity3d"), Path.Combine(src, "hero.png"), Path.Combine(src, "none") });

        var run = Zipper2.unzipAllFilesByTypes(zip, Path.Combine(root, "bundles"), Path.Combine(root, "textures"), null);
        // unzipAllFilesByTypes returns an enumerator, so nothing is unzipped until MoveNext drives
        // it; the empty loop runs it to the end.
        while (run.MoveNext()) { }

        Assert.Equal(20000, new FileInfo(Path.Combine(root, "bundles", "hero.unity3d")).Length);
        Assert.Equal("png", File.ReadAllText(Path.Combine(root, "textures", "hero.png")));
        // The .png goes only to the texture folder, never next to the bundles.
        Assert.False(File.Exists(Path.Combine(root, "bundles", "hero.png")));
    }
}
