/*
 * Checks the game state that packets build, without screens: shop buy lists and counts, the sell
 * lists of the character's things, which asset bundles count as missing, and a resumable download
 * against a local HTTP server. Each packet is run through its own doJob(null), as if the server
 * had sent it, and the results are read back from the shop, buy, character and bundle managers.
 * The shop and buy data outlive a test, so every test uses thing type ids of its own and the one
 * shop location.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs the classes of one collection one after another, so the engine's shared singletons
/// are never changed by two of these classes at once.
/// </summary>
[Collection("engine")]
public class GameStateTests
{
    // The shop singletons live for the whole run: these tests use a location and thing type ids of their own.
    private const int LOCATION = 901;

    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own empty temp directory;
    /// the download below writes under it.
    /// </summary>
    public GameStateTests()
    {
        EnginePlayer.PersistentDataPath = Directory.CreateTempSubdirectory("state").FullName;
    }

    /// <summary>
    /// Runs a thing type packet as if received, named "t" plus its id (9002 gives "t9002"), so the
    /// lists can be compared by name.
    /// </summary>
    private static void thingType(int typeId, PacketThingType.UsesType usesType)
    {
        new PacketThingType { typeId = typeId, name = "t" + typeId, usesType = (int)usesType, cost = new[] { 10, 0 } }.doJob(null);
    }

    // A shop tab's list as the shop screen builds it (ScreenShop2.addSlot).
    private static List<string> buyList(Shop.Tab tab)
    {
        return SCTAdaptor.getList(ShopManager.Instance.getShop(LOCATION).get(tab)).Select(a => a.getName()).ToList();
    }

    [Fact]
    public void TheBuyListsFollowTheShopPackets()
    {
        thingType(9001, PacketThingType.UsesType.WEAPON);
        thingType(9002, PacketThingType.UsesType.POT);
        // 9003 is listed before its type is known, which is the case the next assertion checks.
        new PacketShop { shopId = LOCATION, factorBuy = 1, types = new List<int> { 9001, 9002, 9003 } }.doJob(null);
        // 9003's type has not come yet: the list leaves it out, and is built again once it comes.
        Assert.Equal(new[] { "t9002" }, buyList(Shop.Tab.POTS));
        thingType(9003, PacketThingType.UsesType.SCROLL);
        Assert.Equal(new[] { "t9002", "t9003" }, buyList(Shop.Tab.POTS));

        // A type added twice is sold and counted once; a removed one leaves its tab.
        thingType(9004, PacketThingType.UsesType.WEAPON);
        new PacketShopThingAdd { locationId = LOCATION, typeId = 9004 }.doJob(null);
        new PacketShopThingAdd { locationId = LOCATION, typeId = 9004 }.doJob(null);
        new PacketShopThingRemove { locationId = LOCATION, typeId = 9001 }.doJob(null);
        Assert.Equal(new[] { "t9004" }, buyList(Shop.Tab.WEAPONS));
        // The second add of 9004 still leaves a count of 1.
        Assert.Equal(1, BuyManager.Instance.getCount(9004, LOCATION));
    }

    [Fact]
    public void TheSellListsHoldTheUnwornThingsOfTheSlot()
    {
        thingType(9101, PacketThingType.UsesType.WEAPON);
        thingType(9102, PacketThingType.UsesType.POT);
        thingType(9103, PacketThingType.UsesType.SCROLL);
        // Starts from an empty character so things from an earlier test are not in the lists.
        CharacterState.recreate();
        new PacketCharacterState
        {
            weapon = new[] { new PacketThing { typeId = 9101, thingId = 1 }, new PacketThing { typeId = 9101, thingId = 2 } },
            pots = new[] { new PacketThing { typeId = 9102, thingId = 3 }, new PacketThing { typeId = 9103, thingId = 4 } },
            weared = new long[] { 1 }
        }.doJob(null);

        // As the shop screen builds its sell slots (ScreenShop2.addSlot): the weapons slot, and the pots slot that
        // asks for UsesType.BELT (POT | SCROLL).
        Func<PacketThingType.UsesType, long[]> sellList = usesType => SCTAdaptor.getList(SCTAdaptor.filterForSell(
            CharacterState.Instance.getThingAllByUsesType(usesType))).Select(a => a.thing.thingId).ToArray();
        // Weapons 1 and 2 are carried and 1 is worn, so only 2 can be sold.
        Assert.Equal(new long[] { 2 }, sellList(PacketThingType.UsesType.WEAPON));
        // Thing 3 is a pot and thing 4 a scroll; the belt slot takes both.
        Assert.Equal(new long[] { 3, 4 }, sellList(PacketThingType.UsesType.BELT));
    }

    [Fact]
    public void ABundleIsMissingWithoutItsFileItsEntryOrItsCrc()
    {
        // Four records; their names and third fields are what the info file entries are compared
        // with.
        var records = AssetTable.createList("1;GsOk;100;1\n1;GsCrc;200;1\n1;GsNoEntry;300;1\n1;GsNoFile;400;1");
        File.Delete(AssetBundleManager.assetBudlesInfoFileName);
        // With no info file at all, the very list passed in comes back as missing.
        Assert.Same(records, AssetBundleManager.getMissing(records));

        var info = new IniFile();
        foreach (string name in new[] { "GsOk", "GsCrc", "GsNoEntry" })
        {
            // GsNoFile gets no file, but the other three do.
            File.WriteAllBytes(AssetBundleManager.getFullAssetBundleName(name, AssetBundleManager.isHvAsset(name)), new byte[1]);
        }
        // GsOk matches its record's 100, GsCrc has 201 against 200, GsNoEntry has no entry, and
        // GsNoFile has an entry but no file.
        info.add(null, "GsOk", "100");
        info.add(null, "GsCrc", "201");
        info.add(null, "GsNoFile", "400");
        info.save(AssetBundleManager.assetBudlesInfoFileName);

        Assert.Equal(new[] { "GsCrc", "GsNoEntry", "GsNoFile" }, AssetBundleManager.getMissing(records).Select(r => r.Name));
    }

    // A server that takes a Range header or not; the partial local file is then the served file's start, or other bytes.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ADownloadGoesOnFromThePartialFile(bool honoursRange)
    {
        // 50000 bytes that vary, so a download that put bytes at the wrong offset would fail the
        // comparison at the end.
        byte[] served = Enumerable.Range(0, 50000).Select(i => (byte)(i * 7)).ToArray();
        string local = Path.Combine(EnginePlayer.PersistentDataPath, "dl", "file.zip");
        Directory.CreateDirectory(Path.GetDirectoryName(local));
        // The local file already holds 20000 bytes: the served file's start when ranges are
        // honoured, zeros when not, so the download must then replace them.
        File.WriteAllBytes(local, honoursRange ? served.Take(20000).ToArray() : new byte[20000]);

        // Binding to port 0 gets a free port from the system; the probe is stopped so the HTTP
        // listener can take it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var http = new HttpListener();
        http.Prefixes.Add("http://127.0.0.1:" + port + "/");
        http.Start();
        var ranges = new List<string>();
        // Serves each request until the listener is stopped, which makes GetContext throw and ends
        // the loop; as a background thread it never keeps the process alive.
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    HttpListenerContext c = http.GetContext();
                    string range = c.Request.Headers["Range"];
                    int from = 0;
                    if (c.Request.HttpMethod == "GET")
                    {
                        // Only GET requests are recorded, with their Range header or null.
                        lock (ranges) ranges.Add(range);
                        if (honoursRange && range != null)
                        {
                            // "bytes=20000-" gives from = 20000, and the answer is 206 with "bytes
                            // 20000-49999/50000".
                            from = int.Parse(range.Substring("bytes=".Length).TrimEnd('-'));
                            c.Response.StatusCode = 206;
                            c.Response.AddHeader("Content-Range", "bytes " + from + "-" + (served.Length - 1) + "/" + served.Length);
                        }
                    }
                    // Without a honoured range this is the full 50000 bytes with status 200; a
                    // HEAD request gets the length but no body.
                    c.Response.ContentLength64 = served.Length - from;
                    if (c.Request.HttpMethod == "GET") c.Response.OutputStream.Write(served, from, served.Length - from);
                    c.Response.Close();
                }
            }
            catch (Exception)
            {
                // the listener was stopped
            }
        }) { IsBackground = true }.Start();

        try
        {
            var download = new HttpResumableFileDownload("http://127.0.0.1:" + port + "/file.zip", local);
            IEnumerator run = download.download();
            var clock = Stopwatch.StartNew();
            // The download is a coroutine, so the test steps it by hand, failing after 10 seconds.
            while (run.MoveNext())
            {
                Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "timed out");
                Thread.Sleep(5);
            }
            Assert.Null(download.Exception);
            Assert.Equal(served, File.ReadAllBytes(local));
            // Exactly one GET is expected in both cases, and it asks for the bytes after the 20000
            // already held.
            Assert.Equal(new[] { "bytes=20000-" }, ranges);
        }
        finally
        {
            // Stops the listener even when an assertion fails, which also ends the server thread.
            http.Stop();
        }
    }
}
