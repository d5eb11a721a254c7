/*
 * Builds the names and paths of Android asset bundles, checks which bundles are missing or stale
 * against a CRC info file, loads a few bundles into game objects, and swaps material textures in
 * selected bundles for image files stored beside them. The static constructor fixes the platform
 * suffixes and the folders under the persistent data path, and creates those folders, before any
 * helper runs. Naming helpers come in pairs: the plain variants use the ".unity3d" suffix and the
 * "1" variants use ".unity3dwi" for names listed in hvAssets, and the bool overloads pick between
 * them. For those listed bundles, a per-name table maps material names to texture files;
 * getMaterialTextures loads those files through TexturesAsync, and setTexturesToMaterials assigns
 * them to the bundle's materials. The coroutines here run nested coroutines by looping MoveNext
 * and yielding Current, so the outer caller drives every step.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode.SharpZipLib.Zip;
using Object = UnityEngine.Object;

[Serializable]
public static class AssetBundleManager
{
    /// <summary>
    /// The numeric values are explicit and not in declaration order. The static constructor takes
    /// the Android member's name as text, so renaming that member would change every suffix and URL
    /// built in this class.
    /// </summary>
    public enum BuildTarget
    {
        WebPlayer = 6,
        WebPlayerStreamed = 7,
        StandaloneOSXIntel = 4,
        StandaloneOSXIntel64 = 27,
        StandaloneOSXUniversal = 2,
        StandaloneWindows = 5,
        iPhone = 9,
        PS3 = 10,
        XBOX360 = 11,
        Android = 13,
        Wii = 8,
        StandaloneGLESEmu = 14,
        NaCl = 16,
        StandaloneLinux = 17,
        StandaloneLinux64 = 24,
        StandaloneLinuxUniversal = 25,
        FlashPlayer = 18,
        StandaloneWindows64 = 19,
        MetroPlayer = 21,
        WP8Player = 26,
        BB10 = 28,
        Tizen = 29,
    }

    public const char ASSETS_SEPARATOR = ';';

    public const string ASSET_BUNDLE_EXTENSION = ".unity3d";

    /// <summary>
    /// This second bundle extension is used for names found in hvAssets: "Forest" becomes
    /// "Forest.Android.unity3dwi", while "Audio", which is not listed, becomes
    /// "Audio.Android.unity3d".
    /// </summary>
    public const string ASSET_BUNDLE_EXTENSION1 = ".unity3dwi";

    public const string INFO_FILE_EXTENSION = ".info";
    /// <summary>
    /// It is appended after the bundle extension for downloaded and remote archives, so a
    /// downloaded file is named like "Town1.Android.unity3dwi.zip".
    /// </summary>
    public const string zipFileExtension = ".zip";
    public const string crcFileExtension = ".crc";

    /// <summary>
    /// getURLPrefix inserts this as a path segment between the host and the platform name.
    /// </summary>
    public const string ASSEMBLING = "003";

    public const string AUDIO_ASSET_BUNDLE_NAME = "Audio";
    public const string EFFECTS_ASSET_BUNDLE_NAME = "Effects";
    public const string AUDIO_SYS_ASSET_BUNDLE_NAME = "AudioSys";

    public const string BACKGROUNDS_ASSET_BUNDLE_NAME = "Backgrounds";

    public const string TEXTURE_EXTENTIONS = ".png.jpg.jpeg.bmp.psd.tiff.iff.pict.gif";

    /// <summary>
    /// These readonly statics are assigned only in the static constructor, so they stay fixed for
    /// the life of the process, and every path helper below builds on them.
    /// </summary>
    public readonly static string targetPlatform;
    public readonly static string assetBundleSuffix;
    public readonly static string assetBundleSuffix1;
    public readonly static string tmpDownloadFolder;
    public readonly static string assetBundlesFolder;
    public readonly static string assetBundlesTexturesFolder;
    public readonly static string assetBudlesInfoFileName;

    public readonly static string fileProtocol;

    /// <summary>
    /// getURLPrefix(int) picks a host by index and falls back to index 0, so this array must keep
    /// at least one entry.
    /// </summary>
    public readonly static string[] hosts = {
          "rs1.content.example:8088/res"
        , "rs2.content.example:8088/res"
        };

    #region Read assets
    /// <summary>
    /// This runs once, before any member of the class is first used, so the folders exist before
    /// downloads or bundle loads write into them; Directory.CreateDirectory does nothing when a
    /// folder is already there. Traced: targetPlatform is "Android", assetBundleSuffix is
    /// ".Android.unity3d", and the folders are persistentDataPath plus "/dtmp", "/abc" and
    /// "/abc/texs", with the info file at "/abc/ab.info".
    /// </summary>
    static AssetBundleManager()
    {
        targetPlatform = BuildTarget.Android.ToString();
        assetBundleSuffix = '.' + targetPlatform + ASSET_BUNDLE_EXTENSION;
        assetBundleSuffix1 = '.' + targetPlatform + ASSET_BUNDLE_EXTENSION1;
        tmpDownloadFolder = Application.persistentDataPath + "/dtmp";
        assetBundlesFolder = Application.persistentDataPath + "/abc";
        assetBundlesTexturesFolder = assetBundlesFolder + "/texs";
        assetBudlesInfoFileName = assetBundlesFolder + "/ab.info";
        Directory.CreateDirectory(tmpDownloadFolder);
        Directory.CreateDirectory(assetBundlesFolder);
        Directory.CreateDirectory(assetBundlesTexturesFolder);
        // getFileProtocol reads Application.platform, and the result is computed once here.
        fileProtocol = getFileProtocol();
    }

    /// <summary>
    /// Any index out of range, including a negative one, silently uses the first host. With two
    /// hosts, both 2 and -1 resolve to hosts[0].
    /// </summary>
    public static string getURLPrefix(int index)
    {
        if(index < 0 || index >= hosts.Length)
            index = 0;
        return getURLPrefix(hosts[index]);
    }

    public static string getURLPrefix(string host)
    {
        return ("http://" + host + '/' + ASSEMBLING + '/' + targetPlatform + '/');
    }

    /// <summary>
    /// The bool overloads let callers pass the result of isHvAsset(name) straight through. For
    /// example, ("Forest", true) gives "Forest.Android.unity3dwi" and ("Forest", false) gives
    /// "Forest.Android.unity3d".
    /// </summary>
    public static string getAssetBundleFileName(string prefix, bool isHvAsset)
    {
        return isHvAsset ? getAssetBundleFileName1(prefix) : getAssetBundleFileName(prefix);
    }

    public static string getAssetBundleFileName(string prefix)
    {
        return (prefix + assetBundleSuffix);
    }

    public static string getAssetBundleFileName1(string prefix)
    {
        return (prefix + assetBundleSuffix1);
    }

    public static string getFullAssetBundleName(string prefix, bool isHvAsset)
    {
        return isHvAsset ? getFullAssetBundleName1(prefix) : getFullAssetBundleName(prefix);
    }

    /// <summary>
    /// This is the absolute local path inside assetBundlesFolder, and it is the file that create
    /// and getMissing look at.
    /// </summary>
    public static string getFullAssetBundleName(string prefix)
    {
        return (assetBundlesFolder + '/' + getAssetBundleFileName(prefix));
    }

    public static string getFullAssetBundleName1(string prefix)
    {
        return (assetBundlesFolder + '/' + getAssetBundleFileName1(prefix));
    }

    /// <summary>
    /// The archive name is the bundle file name plus ".zip". getLocalDownloadFileName and
    /// getRemoteFileName share it, so the remote and local archive names always match.
    /// </summary>
    public static string getZipAssetBundleFileName(string prefix, bool isHvAsset)
    {
        return isHvAsset ? getZipAssetBundleFileName1(prefix) : getZipAssetBundleFileName(prefix);
    }

    public static string getZipAssetBundleFileName(string prefix)
    {
        return getAssetBundleFileName(prefix) + zipFileExtension;
    }

    public static string getZipAssetBundleFileName1(string prefix)
    {
        return getAssetBundleFileName1(prefix) + zipFileExtension;
    }

    /// <summary>
    /// The download goes to the temporary folder rather than the bundle folder. For example,
    /// "Audio" resolves to tmpDownloadFolder + "/Audio.Android.unity3d.zip".
    /// </summary>
    public static string getLocalDownloadFileName(string prefix, bool isHvAsset)
    {
        return isHvAsset ? getLocalDownloadFileName1(prefix) : getLocalDownloadFileName(prefix);
    }

    public static string getLocalDownloadFileName(string prefix)
    {
        return (tmpDownloadFolder + '/' + getZipAssetBundleFileName(prefix));
    }

    public static string getLocalDownloadFileName1(string prefix)
    {
        return (tmpDownloadFolder + '/' + getZipAssetBundleFileName1(prefix));
    }

    /// <summary>
    /// The http argument is expected to end in '/', as the output of getURLPrefix does, because
    /// only the zip file name is appended.
    /// </summary>
    public static string getRemoteFileName(string http, string prefix, bool isHvAsset)
    {
        return isHvAsset ? getRemoteFileName1(http, prefix) : getRemoteFileName(http, prefix);
    }

    public static string getRemoteFileName(string http, string prefix)
    {
        return (http + getZipAssetBundleFileName(prefix));
    }

    public static string getRemoteFileName1(string http, string prefix)
    {
        return (http + getZipAssetBundleFileName1(prefix));
    }

    /// <summary>
    /// When no info file exists, this returns the source list itself rather than a copy, so every
    /// record counts as missing on a fresh install. Otherwise a record is added when its bundle
    /// file is absent, when the info file has no value under its name, or when the stored number
    /// differs from record.CRC. Records keep their source order.
    /// </summary>
    public static List<AssetTable.AssetRecord> getMissing(List<AssetTable.AssetRecord> source)
    {
        if(!File.Exists(assetBudlesInfoFileName))
            return source;
        IniFile iniFile = new IniFile();
        iniFile.load(assetBudlesInfoFileName);
        List<AssetTable.AssetRecord> missing = new List<AssetTable.AssetRecord>(77);
        uint crc;
        string value, absFileName;

        foreach(AssetTable.AssetRecord record in source)
        {
            // The suffix is chosen by name, so a record named in hvAssets is checked against its
            // ".unity3dwi" file.
            absFileName = getFullAssetBundleName(record.Name, isHvAsset(record.Name));
            if(!File.Exists(absFileName))
            {
                missing.Add(record);
                continue;
            }
            // This looks up record.Name in the loaded IniFile, passing null as the section
            // argument.
            value = iniFile.getValue(null, record.Name);
            if(string.IsNullOrEmpty(value))
            {
                missing.Add(record);
                continue;
            }
            // uint.Parse throws on a non-numeric or out-of-range value, which ends the whole check
            // instead of marking only that record missing. For example, a stored "12345" against a
            // CRC of 12345 keeps the record out of the list, and against 12346 adds it.
            crc = uint.Parse(value);
            if(crc != record.CRC)
                missing.Add(record);
        }
        return missing;
    }

    /// <summary>
    /// The bundle is loaded synchronously from the local bundle folder. The caller owns the
    /// returned bundle and has to Unload it.
    /// </summary>
    public static AssetBundle create(string assetBundleName, bool isHvAsset)
    {
        Debug.Log(string.Format("Create Asset Bundle {0}, isHvAsset={1}", assetBundleName, isHvAsset));
        return AssetBundle.CreateFromFile(getFullAssetBundleName(assetBundleName, isHvAsset));
    }

    /// <summary>
    /// This overload always uses the plain ".unity3d" path and ignores hvAssets. createAudio relies
    /// on it for the Audio bundle, which is not listed.
    /// </summary>
    public static AssetBundle create(string assetBundleName)
    {
        return AssetBundle.CreateFromFile(getFullAssetBundleName(assetBundleName));
    }

    /// <summary>
    /// It loads the prefab that has the bundle's own name, instantiates it, then unloads the bundle
    /// with false, so the new instance and its loaded assets stay alive. The instance is renamed to
    /// "Audio" so it does not carry Unity's "(Clone)" suffix.
    /// </summary>
    public static GameObject createAudio()
    {
        AssetBundle audioBundle = create(AUDIO_ASSET_BUNDLE_NAME);
        string nm = AUDIO_ASSET_BUNDLE_NAME;
        Object preF = audioBundle.Load(nm, typeof(GameObject));
        GameObject obj = (GameObject)GameObject.Instantiate(preF);
        obj.name = nm;
        audioBundle.Unload(false);
        return obj;
    }

    /// <summary>
    /// This coroutine creates one persistent "Weapons" instance and ends at once if an active
    /// object with that name already exists, so repeated calls do not duplicate it. For a listed
    /// bundle, textures are swapped on the bundle's materials before the prefab is loaded, so the
    /// instance refers to the replaced textures.
    /// </summary>
    public static IEnumerator createWeapons()
    {
        string nm = "Weapons";
        if(GameObject.Find(nm) != null)
            yield break;
        bool isHvAsset = AssetBundleManager.isHvAsset(nm);
        AssetBundle ab = create(nm, isHvAsset);
        if(isHvAsset)
        {
            IEnumerator setTextures = setTexturesToMaterials(nm, ab);
            while(setTextures.MoveNext())
                yield return setTextures.Current;
        }
        // The asynchronous load is polled each frame, yielding null until isDone is true.
        AssetBundleRequest req = ab.LoadAsync(nm, typeof(GameObject));
        while(!req.isDone)
            yield return null;
        GameObject go = (GameObject)GameObject.Instantiate(req.asset);
        go.name = nm;
        ab.Unload(false);
        // The instance survives scene loads, so the name check at the top of this coroutine keeps
        // finding it.
        GameObject.DontDestroyOnLoad(go);
        // Once the bundle is unloaded, this runs ScreenManager.unloadUnusedAssets to completion
        // inside this coroutine and forwards each value it yields.
        IEnumerator en = ScreenManager.unloadUnusedAssets();
        while(en.MoveNext())
            yield return en.Current;
    }

    /// <summary>
    /// It returns the loaded prefab asset itself, not an instance, so the caller must Instantiate
    /// it. Unloading with false before returning leaves the prefab usable.
    /// </summary>
    public static GameObject loadBackgroundLocationPrefab()
    {
        AssetBundle ab = create(BACKGROUNDS_ASSET_BUNDLE_NAME, false);
        string objectName = "BackgroundTextureAnchor";
        Object preF = ab.Load(objectName, typeof(GameObject));
        ab.Unload(false);
        return (GameObject)preF;
    }
    #endregion

    #region MaterialTextures

    public static string getFileProtocol()
    {
        return (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer)
            ? "file:///" : "file://";
    }

    /// <summary>
    /// This is a case-sensitive linear scan, so "forest" returns false. The result decides which
    /// suffix the naming helpers, getMissing and createWeapons use.
    /// </summary>
    public static bool isHvAsset(string prefix)
    {
        foreach(string asset in hvAssets)
            if(asset.Equals(prefix))
                return true;
        return false;
    }

    /// <summary>
    /// Path.GetExtension includes the dot and gives an empty string when there is no extension, so
    /// "readme" returns false. The match is a substring search in TEXTURE_EXTENTIONS: "a.jpg" finds
    /// ".jpg", while "a.JPG" is not found.
    /// </summary>
    public static bool isImage(string fileName)
    {
        string extension = Path.GetExtension(fileName);
        return !string.IsNullOrEmpty(extension) && TEXTURE_EXTENTIONS.IndexOf(extension) > -1;
    }

    /// <summary>
    /// Bundles named here use the ".unity3dwi" suffix and get their textures replaced. A name also
    /// needs a branch in getMaterialTextureArray, because an unmatched name yields null and its
    /// textures are skipped.
    /// </summary>
    public readonly static string[] hvAssets = {
        "Agrimony",
        "Bulldog",
        "DarkMain",
        "Dracula",
        "Galem",
        "Goblins",
        "Gopnik",
        "Heroes",
        "HeroesWomen",
        "KnightMain",
        "MechanicMan",
        "Mushroom",
        "Narcomaniac",
        "NinjaMain",
        "Pig",
        "Sectarian",
        "Scarecrow",
        "Specter",
        "WolfMain",
        "Zombie",
        "QuestGiverDrunkard",
        "QuestGiverGrandfather",
        "QuestGiverMerchant",
        "QuestGiverSkeleton",
        "QuestGiverSpy",
        "QuestGiverWarrior",
        "QuestGiverWoman",
        "Armory",
        "Ashes",
        "Canyon",
        "Castle",
        "Catacombs",
        "Cave",
        "Cemetery",
        "Cottage1",
        "Cottage2",
        "Crossroads",
        "DeadCity",
        "Forest",
        "Grot",
        "InsideTheCastle",
        "School",
        "Sewerage",
        "Steading1",
        "Steading2",
        "Steading3",
        "Storage",
        "Swamp",
        "Town1",
        "Town2",
        "Town3",
        "Weapons"
    };

    #region Material names and texture paths

    /// <summary>
    /// Each row of these tables is {material name, texture file name}: column 0 is compared with
    /// Material.name, and column 1 is a file in texs/&lt;prefix&gt;. Within one table the material
    /// names must be unique, because getMaterialTextures adds them with Dictionary.Add. The same
    /// file name may appear in several tables, but each is read from its own prefix folder.
    /// </summary>
    public readonly static string[,] HeroesMT = {
            {"RManNormalLegs1_1_DM", "RManNormalLegs1_1_DM.jpg"}
            , {"RManNormalHead1_1_DM", "RManNormalHead1_1_DM.jpg"}
            , {"RManNormalChest1_1_DM", "RManNormalChest1_1_DM.jpg"}
            , {"RManEpicChest1_1_DM", "RManEpicChest1_2_DM.jpg"}
            , {"RManNormalArms1_1_DM", "RManNormalArms1_1_DM.jpg"}
            , {"RManEpicLegs1_1_DM", "RManEpicLegs1_2_DM.jpg"}
            , {"RManEpicHead1_1_DM", "RManEpicHead1_2_DM.jpg"}
            , {"RManDefenceHead1_1_DM", "RManDefenceHead1_1_DM.jpg"}
            , {"RManEpicArms1_1_DM", "RManEpicArms1_2_DM.jpg"}
            , {"RManDodgeLegs1_1_DM", "RManDodgeLegs1_1_DM.jpg"}
            , {"RManDodgeHead1_1_DM", "RManDodgeHead1_1_DM.jpg"}
            , {"RManDodgeChest1_1_DM", "RManDodgeChest1_1_DM.jpg"}
            , {"RManDodgeArms1_1_DM", "RManDodgeArms1_1_DM.jpg"}
            , {"RManDefenceLegs1_1_DM", "RManDefenceLegs1_1_DM.jpg"}
            , {"RManDefenceChest1_1_DM", "RManDefenceChest1_1_DM.jpg"}
            , {"RManDefenceArms1_1_DM", "RManDefenceArms1_1_DM.jpg"}
            , {"RManDamageLegs1_1_DM", "RManDamageLegs1_1_DM.jpg"}
            , {"RManDamageHead1_1_DM", "RManDamageHead1_1_DM.jpg"}
            , {"RManDamageChest1_1_DM", "RManDamageChest1_1_DM.jpg"}
            , {"RManDamageArms1_1_DM", "RManDamageArms1_1_DM.jpg"}
            , {"Rman1_1_DM", "Rman1_1_DM.jpg"}
            , {"Rman1_1_DM 1", "BMan_1_DM.jpg"}
        };

    public readonly static string[,] HeroesWomenMT = {
            {"RWomanDamageArms1_1_DM", "WomanDamageArms_DM.jpg"}
            , {"RWomanDodgeArms1_1_DM", "WomanDodgeArms_DM.jpg"}
            , {"RWomanNormalChest1_1_DM", "WomanNormalChest_DM.jpg"}
            , {"RWomanNormalLegs1_1_DM", "WomanNormalLegs_DM.jpg"}
            , {"RWomanNormalHead1_1_DM", "WomanNormalHead_DM.jpg"}
            , {"RWoman2_1_DM", "BWoman_1_DM.jpg"}
            , {"RWomanDamageHead1_1_DM", "WomanDamageHead_DM.jpg"}
            , {"RWomanNormalArms1_1_DM", "WomanNormalArms_DM.jpg"}
            , {"RWomanDefenceLegs1_1_DM", "WomanDefenceLegs_DM.jpg"}
            , {"RWomanDodgeHead1_1_DM", "WomanDodgeHead_DM.jpg"}
            , {"RWomanHair1_1_DM", "WomanHair2_DM.jpg"}
            , {"RWomanEpicLegs1_1_DM", "WomanEpicLegs_DM.jpg"}
            , {"RWomanDefenceArms1_1_DM", "WomanDefenceArms_DM.jpg"}
            , {"RWomanEpicChest1_1_DM", "WomanEpicChest_DM.jpg"}
            , {"RWomanEpicArms1_1_DM", "WomanEpicArms_DM.jpg"}
            , {"RWomanDodgeChest1_1_DM", "WomanDodgeChest_DM.jpg"}
            , {"RWomanDefenceChest1_1_DM", "WomanDefenceChest_DM.jpg"}
            , {"RWomanDamageLegs1_1_DM", "WomanDamageLegs_DM.jpg"}
            , {"RWomanDamageChest1_1_DM", "WomanDamageChest_DM.jpg"}
            , {"RWomanDodgeLegs1_1_DM", "WomanDodgeLegs_DM.jpg"}
            , {"RWomanDefenceHead1_1_DM", "WomanDefenceHead_DM.jpg"}
            , {"RWomanEpicHead1_1_DM", "WomanEpicHead_DM.jpg"}
            , {"RWomanHair1_1_DM 1", "BWoman_2_DM.jpg"}
            , {"RWoman2_1_DM 1", "Woman2_DM.jpg"}
        };

    public readonly static string[,] AgrimonyMT = {
            {"Plant-Textura", "Plant-Textura.jpg"}
        };

    public readonly static string[,] BulldogMT = {
            {"Bulldog_DM", "Bulldog_DM.jpg"}
        };

    public readonly static string[,] DarkMainMT = {
            {"Dark", "Dark_Textura.jpg"}
        };

    /// <summary>
    /// "Bat 1.png" contains a space, so after escapeTexturesNames this row holds "Bat%201.png".
    /// </summary>
    public readonly static string[,] DraculaMT = {
            {"mysticSmokeA", "mysticSmokeA.jpg"}
            , {"BatParicle", "Bat 1.png"}
            , {"Dracula_Material__27", "Dracula-Textura.jpg"}
            , {"Bat_Textura", "Bat_Textura.jpg"}
        };

    public readonly static string[,] GalemMT = {
            {"Golem_DM", "Golem_DM.jpg"}
        };

    public readonly static string[,] GoblinsMT = {
            {"TrolGreen", "trol1_Textura2.jpg"}
            , {"TrolBrown", "trol2_Textura2.jpg"}
        };

    public readonly static string[,] GopnikMT = {
            {"Gopnik_DM", "Gopnik_DM.jpg"}
        };

    public readonly static string[,] KnightMainMT = {
            {"KnightMaterial", "knight_Textura.jpg"}
        };

    public readonly static string[,] MechanicManMT = {
            {"MechanicMan", "Mechanical-old-man_NEW.jpg"}
        };

    public readonly static string[,] MushroomMT = {
            {"02 - Default", "Mushroom-Textura.jpg"}
        };

    public readonly static string[,] NarcomaniacMT = {
            {"Poof1", "SteamBlur.png"}
            , {"diff1", "Rastaman_DM.jpg"}
        };

    public readonly static string[,] NinjaMainMT = {
            {"NINGA_Textura", "NINGA_Textura.jpg"}
        };

    public readonly static string[,] PigMT = {
            {"20 - Default", "Pig-Textura.jpg"}
        };

    /// <summary>
    /// Three rows share "fire4.jpg", so getTexturesPaths collapses them into one path: these five
    /// rows produce four paths, and three materials receive the same texture object.
    /// </summary>
    public readonly static string[,] SectarianMT = {
            {"No Name", "fire4.jpg"}
            , {"Fire Add_01", "fire4.jpg"}
            , {"FireStone", "fire4.jpg"}
            , {"Spark_01", "spark.jpg"}
            , {"blinn1", "Sectarian_DM.jpg"}
        };

    public readonly static string[,] ScarecrowMT = {
            {"Material__28", "Scarecrow_DM.jpg"}
        };

    public readonly static string[,] SpecterMT = {
            {"Specter", "specrt_DM_2.jpg"}
        };

    public readonly static string[,] WolfMainMT = {
            {"Wolf_DM", "Wolf_DM.jpg"}
        };

    public readonly static string[,] ZombieMT = {
            {"Zombie_DM", "Zombie_DM.jpg"}
        };

    public readonly static string[,] QuestGiverDrunkardMT = {
            {"drunkard_Textura", "drunkard_Textura.jpg"}
        };

    public readonly static string[,] QuestGiverGrandfatherMT = {
            {"Dedok_questgiver", "Grandfather_Textura.jpg"}
        };

    public readonly static string[,] QuestGiverMerchantMT = {
            {"Merchant-Textura", "Merchant-Textura.jpg"}
        };

    public readonly static string[,] QuestGiverSkeletonMT = {
            {"SkeletonMaterial", "Skeleton_Textura.jpg"}
        };

    public readonly static string[,] QuestGiverSpyMT = {
            {"spy", "Spy_Textura.jpg"}
        };

    public readonly static string[,] QuestGiverWarriorMT = {
            {"Warrior_Textura", "Warrior_Textura.jpg"}
        };

    public readonly static string[,] QuestGiverWomanMT = {
            {"Girl_Textura", "Girl_Textura.jpg"}
        };

    public readonly static string[,] ArmoryMT = {
            {"stena_1", "armory_wall.jpg"}
            , {"pol copy", "Armory_ground.jpg"}
            , {"room-2_UVW", "room-2_UVW.jpg"}
        };

    public readonly static string[,] AshesMT = {
            {"Ashes_Ground2", "Ashes_Ground2.jpg"}
            , {"Ashes_", "Ashes_.jpg"}
            , {"wasteland_Back", "wasteland_Back2.jpg"}
            , {"Ashes_Ground", "Ashes_Ground.jpg"}
            , {"m_dym_02", "m_dym_02.jpg"}
        };

    public readonly static string[,] CanyonMT = {
            {"Scool-Ground", "Canyon_ground.jpg"}
            , {"Canyon", "Canyon.jpg"}
            , {"Canyon_back", "Canyon_back.jpg"}
        };

    public readonly static string[,] CastleMT = {
            {"CastleRock___Back", "CastleRock___Back.jpg"}
            , {"Krug", "Krug.jpg"}
            , {"Forest_Textura", "Forest_Textura.jpg"}
            , {"castle_uvw", "castle_uvw.jpg"}
            , {"FlagFXtest 1-01 - Default", "flag2Blue.jpg"}
            , {"Material #49", "Scool-Ground.jpg"}
            , {"Grave ground", "Scool-Ground2.jpg"}
            , {"Three", "Three.jpg"}
        };

    public readonly static string[,] CatacombsMT = {
            {"lu4i", "lu4i.jpg"}
            , {"Catacombs-textura_NEW copy", "Catacombs-textura_NEW copy.jpg"}
            , {"CatacombsGr", "Catacombs_GR.jpg"}
        };

    public readonly static string[,] CaveMT = {
            {"Cave_Textura", "Cave_Textura.jpg"}
            , {"Cave_ground", "Cave_ground.jpg"}
        };

    public readonly static string[,] CemeteryMT = {
            {"Graveyard_Back", "3adnik_Kladbishe_4.jpg"}
            , {"graveyard_Textura_last", "graveyard_Textura_last.jpg"}
            , {"Material #1081", "Scool-Ground2.jpg"}
            , {"Bat_Textura", "Bat_texture.jpg"}
        };

    public readonly static string[,] Cottage1MT = {
            {"roof", "Roof.jpg"}
            , {"Textura-Wood1", "Textura-Wood1.jpg"}
            , {"Wall2n", "Wall2n.jpg"}
            , {"Wall_Door", "Wall_Door.jpg"}
            , {"Textura", "Textura.jpg"}
        };

    public readonly static string[,] Cottage2MT = {
            {"izba_dark", "izba_dark.jpg"}
            , {"Izba__2", "Izba__2.jpg"}
            , {"izba2_floor", "izba2_floor.jpg"}
            , {"roof_izba21", "roof_izba2.jpg"}
        };

    public readonly static string[,] CrossroadsMT = {
            {"3adnik_hutor_5", "3adnik_hutor_5.jpg"}
            , {"Three", "Three.jpg"}
            , {"Grass_ground", "Grass_ground.jpg"}
            , {"Perecrestok_Textura", "Perecrestok_Textura.jpg"}
            , {"grass_", "grass_.jpg"}
        };

    public readonly static string[,] DeadCityMT = {
            {"Fire Add_01", "fire4.jpg"}
            , {"DeadCity_Ground", "DeadCity_Ground.jpg"}
            , {"Dead_City_Wrap", "Dead_City_Wrap.jpg"}
        };

    public readonly static string[,] ForestMT = {
            {"Grass_ground", "Grass_ground.jpg"}
            , {"Forest_Textura", "Forest_Textura.jpg"}
            , {"Daylight Water", "Water fallback.jpg"}
            , {"Krug", "Krug.jpg"}
            , {"3adnik_hutor_5", "3adnik_hutor_5.jpg"}
            , {"Three", "Three.jpg"}
        };

    public readonly static string[,] GrotMT = {
            {"pol_Grot", "pol_Grot.jpg"}
            , {"Nighttime Water", "Water fallback.jpg"}
            , {"grot_Textura", "grot_Textura.jpg"}
        };

    public readonly static string[,] InsideTheCastleMT = {
            {"CastleRock___Back", "CastleRock___Back.jpg"}
            , {"castle_in_UVW", "castle_in_UVW.jpg"}
            , {"Gorod_Ground", "Gorod_Ground.jpg"}
            , {"Wall", "Wall.jpg"}
            , {"Grass_ground", "Grass_ground.jpg"}
            , {"Forest_Textura", "Forest_Textura.jpg"}
        };

    public readonly static string[,] SchoolMT = {
            {"school_Textura", "school_Textura.jpg"}
            , {"01 - Default", "flag2.jpg"}
            , {"Material #1196", "Grave-ground.jpg"}
            , {"Krug2", "Krug.jpg"}
            , {"Material #1198", "Rock_Back.jpg"}
        };

    public readonly static string[,] SewerageMT = {
            {"Canalizatia", "canalizacia_uvw copy.jpg"}
            , {"Material #1837", "Canalizacia_beck.jpg"}
            , {"Material #30", "canalizacia_ground.jpg"}
        };

    public readonly static string[,] Steading1MT = {
            {"Gorod_1_Beck", "3adnik_hutor_4_LOW.jpg"}
            , {"Three", "Three.jpg"}
            , {"Scool-Ground2", "Scool-Ground2.jpg"}
            , {"Krug2", "Krug.jpg"}
            , {"Hutor_1_Textura", "Hutor_1_Textura.jpg"}
        };

    public readonly static string[,] Steading2MT = {
            {"ShipWrap", "ShipWrap.jpg"}
            , {"Scool-Ground2", "Scool-Ground2.jpg"}
            , {"Krug2", "Krug.jpg"}
            , {"Three", "Three.jpg"}
            , {"3d_hutor2_UVW_new", "3d_hutor2_UVW_new.jpg"}
            , {"water64", "water64.jpg"}
            , {"Gorod_1_Beck", "3adnik_hutor_4_LOW.jpg"}
            , {"Daylight Water", "Water fallback.jpg"}
        };

    public readonly static string[,] StorageMT = {
            {"storeroom_Textura", "storeroom_Textura.jpg"}
            , {"Grot_-ground", "Grot_-ground.jpg"}
        };

    public readonly static string[,] Steading3MT = {
            {"Three", "Three.jpg"}
            , {"Material #20458", "Forest_Back_1.jpg"}
            , {"Material #20368", "Hutor3_Textura.jpg"}
            , {"Scool-Ground2", "Scool-Ground2.jpg"}
            , {"Krug", "Krug.jpg"}
            , {"KAmish", "grass_.jpg"}
            , {"paytina", "paytina.png"}
        };

    public readonly static string[,] SwampMT = {
            {"BolotoGround", "boloto_ground.jpg"}
            , {"TexturaBoloto", "Textura-Boloto 1.jpg"}
            , {"Three", "Three.jpg"}
            , {"Material #2737", "BolotoBG.jpg"}
        };

    public readonly static string[,] Town1MT = {
            {"Gorod_Back", "Gorod_Back.jpg"}
            , {"Three", "Three.jpg"}
            , {"Gorod_Ground", "Gorod_Ground.jpg"}
            , {"Gorod1_Textura", "Gorod1_Textura.jpg"}
        };

    public readonly static string[,] Town2MT = {
            {"Material #1198", "3adnik_hutor_5.jpg"}
            , {"gorod2_Textura", "gorod2_Textura.jpg"}
            , {"Scool-Ground2", "Scool-Ground2.jpg"}
            , {"Krug", "Krug.jpg"}
            , {"Flame", "flame2.jpg"}
        };

    public readonly static string[,] Town3MT = {
            {"Gorod3_Textura", "Gorod3_Textura copy.jpg"}
            , {"Forest_Textura", "Forest_Textura.jpg"}
            , {"Gorod_Ground", "Gorod_Ground.jpg"}
            , {"Material #2510", "Grass_ground.jpg"}
            , {"Gorod_Back", "Gorod_Back.jpg"}
        };

    /// <summary>
    /// createWeapons uses this table through setTexturesToMaterials, because "Weapons" is listed in
    /// hvAssets.
    /// </summary>
    public readonly static string[,] WeaponsMT = {
            {"axe2_1", "axe2_1_DM.jpg"}
            , {"axe4_1", "axe4_1_DM.jpg"}
            , {"axe5_1", "axe5_1_DM.jpg"}
            , {"Axe_125", "axe8_1.jpg"}
            , {"Axe_145", "axe10_1.jpg"}
            , {"axe3_1", "axe3_1_DM.jpg"}
            , {"axe1_1", "axe1_1_DM.jpg"}
            , {"sword1_1_DM", "sword1_1_DM.jpg"}
            , {"Sword4_1_DM", "Sword4_1_DM.jpg"}
            , {"Sword5_1_DM", "Sword5_1_DM.jpg"}
            , {"mace4_1_DM", "mace4_1_DM.jpg"}
            , {"Sword3_1_DM", "Sword3_1_DM.jpg"}
            , {"sword2_1_DM", "sword2_1_DM.jpg"}
            , {"mace5_1_DM", "mace5_1_DM.jpg"}
            , {"mace2_1_DM", "mace2_1_DM.jpg"}
            , {"mace3_1_DM", "mace3_1_DM.jpg"}
            , {"mace1_1_DM", "mace1_1_DM.jpg"}
            , {"shield3_1_DM", "shield3_1_DM.jpg"}
            , {"shield5_1_DM", "shield5_1_DM.jpg"}
            , {"sheild1_1_DM", "sheild1_1_DM.jpg"}
            , {"shield2_1_DM", "shield2_1_DM.jpg"}
            , {"shield4_1_DM", "shield4_1_DM.jpg"}
            , {"Axe_105", "axe6_1.jpg"}
            , {"Axe_115", "axe7_1.jpg"}
            , {"Axe_135", "axe9_1.jpg"}
            , {"Sword6_1", "sword6_1.jpg"}
            , {"Sword7_1", "sword7_1.jpg"}
            , {"Sword8_1", "sword8_1.jpg"}
            , {"Sword9_1", "sword9_1.jpg"}
            , {"Sword10_1", "sword10_1.jpg"}
        };
    #endregion

    /// <summary>
    /// This is the per-bundle texture folder, for example assetBundlesTexturesFolder + "/Forest".
    /// </summary>
    public static string getTexturesPath(string prefix) {
        return assetBundlesTexturesFolder + '/' + prefix;
    }

    /// <summary>
    /// Paths are deduplicated through a HashSet, so the returned order is not tied to row order. A
    /// table with zero rows returns null rather than an empty array.
    /// </summary>
    static string[] getTexturesPaths(string prefix, string[,] mtArray) {
        string path = getTexturesPath(prefix);
        int rows = mtArray.GetLength(0);
        HashSet<string> hashSet = new HashSet<string>();
        for(int i = 0; i < rows; i++)
            hashSet.Add(Path.Combine(path, mtArray[i, 1]));
        if(hashSet.Count > 0) {
            string[] paths = new string[hashSet.Count];
            hashSet.CopyTo(paths);
            hashSet.Clear();
            return paths;
        }
        return null;
    }

    /// <summary>
    /// Each row's file-name column is looked up in the loaded textures. Rows whose file did not
    /// load are left out, so those materials keep their original texture. A duplicate material name
    /// within the table makes Add throw ArgumentException.
    /// </summary>
    static Dictionary<string,Texture2D> getMaterialTextures(string[,] mtArray, Dictionary<string, Texture2D> textures)
    {
        int rows = mtArray.GetLength(0);
        Dictionary<string,Texture2D> materialsTextures = new Dictionary<string,Texture2D>(rows);
        string matName, texName;
        Texture2D tex;
        for(int i = 0; i < rows; i++) {
            matName = mtArray[i, 0];
            texName = mtArray[i, 1];
            if(textures.TryGetValue(texName, out tex))
                materialsTextures.Add(matName, tex);
        }
        return materialsTextures;
    }

    /// <summary>
    /// Matching is exact and case-sensitive. A name with no table, such as "Audio", returns null,
    /// and the callers then stop without touching any material. Adding a listed bundle means adding
    /// both an hvAssets entry and a branch here.
    /// </summary>
    static string[,] getMaterialTextureArray(string prefix)
    {
        string[,] mtArray = null;
        if("Agrimony".Equals(prefix))
            mtArray = AgrimonyMT;
        else if("Armory".Equals(prefix))
            mtArray = ArmoryMT;
        else if("Ashes".Equals(prefix))
            mtArray = AshesMT;
        else if("Bulldog".Equals(prefix))
            mtArray = BulldogMT;
        else if("Canyon".Equals(prefix))
            mtArray = CanyonMT;
        else if("Castle".Equals(prefix))
            mtArray = CastleMT;
        else if("Catacombs".Equals(prefix))
            mtArray = CatacombsMT;
        else if("Cave".Equals(prefix))
            mtArray = CaveMT;
        else if("Cemetery".Equals(prefix))
            mtArray = CemeteryMT;
        else if("Cottage1".Equals(prefix))
            mtArray = Cottage1MT;
        else if("Cottage2".Equals(prefix))
            mtArray = Cottage2MT;
        else if("Crossroads".Equals(prefix))
            mtArray = CrossroadsMT;
        else if("DarkMain".Equals(prefix))
            mtArray = DarkMainMT;
        else if("DeadCity".Equals(prefix))
            mtArray = DeadCityMT;
        else if("Dracula".Equals(prefix))
            mtArray = DraculaMT;
        else if("Forest".Equals(prefix))
            mtArray = ForestMT;
        else if("Galem".Equals(prefix))
            mtArray = GalemMT;
        else if("Goblins".Equals(prefix))
            mtArray = GoblinsMT;
        else if("Gopnik".Equals(prefix))
            mtArray = GopnikMT;
        else if("Grot".Equals(prefix))
            mtArray = GrotMT;
        else if("Heroes".Equals(prefix))
            mtArray = HeroesMT;
        else if("HeroesWomen".Equals(prefix))
            mtArray = HeroesWomenMT;
        else if("InsideTheCastle".Equals(prefix))
            mtArray = InsideTheCastleMT;
        else if("KnightMain".Equals(prefix))
            mtArray = KnightMainMT;
        else if("MechanicMan".Equals(prefix))
            mtArray = MechanicManMT;
        else if("Mushroom".Equals(prefix))
            mtArray = MushroomMT;
        else if("Narcomaniac".Equals(prefix))
            mtArray = NarcomaniacMT;
        else if("NinjaMain".Equals(prefix))
            mtArray = NinjaMainMT;
        else if("Pig".Equals(prefix))
            mtArray = PigMT;
        else if("QuestGiverDrunkard".Equals(prefix))
            mtArray = QuestGiverDrunkardMT;
        else if("QuestGiverGrandfather".Equals(prefix))
            mtArray = QuestGiverGrandfatherMT;
        else if("QuestGiverMerchant".Equals(prefix))
            mtArray = QuestGiverMerchantMT;
        else if("QuestGiverSkeleton".Equals(prefix))
            mtArray = QuestGiverSkeletonMT;
        else if("QuestGiverSpy".Equals(prefix))
            mtArray = QuestGiverSpyMT;
        else if("QuestGiverWarrior".Equals(prefix))
            mtArray = QuestGiverWarriorMT;
        else if("QuestGiverWoman".Equals(prefix))
            mtArray = QuestGiverWomanMT;
        else if("Scarecrow".Equals(prefix))
            mtArray = ScarecrowMT;
        else if("School".Equals(prefix))
            mtArray = SchoolMT;
        else if("Sectarian".Equals(prefix))
            mtArray = SectarianMT;
        else if("Sewerage".Equals(prefix))
            mtArray = SewerageMT;
        else if("Specter".Equals(prefix))
            mtArray = SpecterMT;
        else if("Steading1".Equals(prefix))
            mtArray = Steading1MT;
        else if("Steading2".Equals(prefix))
            mtArray = Steading2MT;
        else if("Steading3".Equals(prefix))
            mtArray = Steading3MT;
        else if("Storage".Equals(prefix))
            mtArray = StorageMT;
        else if("Swamp".Equals(prefix))
            mtArray = SwampMT;
        else if("Town1".Equals(prefix))
            mtArray = Town1MT;
        else if("Town2".Equals(prefix))
            mtArray = Town2MT;
        else if("Town3".Equals(prefix))
            mtArray = Town3MT;
        else if("Weapons".Equals(prefix))
            mtArray = WeaponsMT;
        else if("WolfMain".Equals(prefix))
            mtArray = WolfMainMT;
        else if("Zombie".Equals(prefix))
            mtArray = ZombieMT;
        return mtArray;
    }

    /// <summary>
    /// Only spaces are encoded, so "Water fallback.jpg" becomes "Water%20fallback.jpg"; other
    /// characters, such as '#', are left as they are.
    /// </summary>
    static string escapeTextureName(string textureName)
    {
        return textureName.Replace(" ", "%20");
    }

    /// <summary>
    /// This writes back into the shared static table, because readonly only fixes the array
    /// reference, so every later reader of that table sees the escaped names. Running it again
    /// changes nothing, since escaped names contain no spaces.
    /// </summary>
    static void escapeTexturesNames(string[,] mtArray)
    {
        int rows = mtArray.GetLength(0);
        for(int i = 0; i < rows; i++)
            mtArray[i, 1] = escapeTextureName(mtArray[i, 1]);
    }

    /// <summary>
    /// When a bundle has no table, the coroutine ends without calling aMatexs. Otherwise it escapes
    /// the names, builds the deduplicated paths, and steps TexturesAsync.load, yielding null for
    /// each step and discarding that step's Current. It then builds the material-to-texture map and
    /// hands it to aMatexs as its last action.
    /// </summary>
    public static IEnumerator getMaterialTextures(string prefix, Action<Dictionary<string,Texture2D>> aMatexs)
    {
        string[,] mtArray = getMaterialTextureArray(prefix);
        if(mtArray == null)
            yield break;
        escapeTexturesNames(mtArray);
        string[] paths = getTexturesPaths(prefix, mtArray);
        TexturesAsync tAsync = new TexturesAsync(paths);
        IEnumerator load = tAsync.load();
        while(load.MoveNext())
            yield return null;
        // The map has to be built before tAsync.clear(), because it reads tAsync.Textures.
        Dictionary<string,Texture2D> matex = getMaterialTextures(mtArray, tAsync.Textures);
        tAsync.clear();
        aMatexs(matex);
    }

    /// <summary>
    /// The anonymous delegate stores the map in the captured local matex. That local stays null
    /// when the bundle has no table, and the coroutine then exits leaving every material unchanged.
    /// </summary>
    public static IEnumerator setTexturesToMaterials(string prefix, AssetBundle assetBundle)
    {
        Dictionary<string,Texture2D> matex = null;
        IEnumerator en = getMaterialTextures(prefix, delegate(Dictionary<string,Texture2D> value)
        {
            matex = value;
        });
        while(en.MoveNext())
            yield return en.Current;
        if(matex == null)
            yield break;
        // LoadAll is asked for materials, and the 'is Material' test below guards the cast.
        Object[] mats = assetBundle.LoadAll(typeof(Material));
        foreach(Object o in mats)
        {
            if(o is Material)
            {
                Material m = (Material)o;
                Texture2D tex;
                if(matex.TryGetValue(m.name, out tex))
                {
                    // The texture being replaced is destroyed before the new one is assigned.
                    // Inside the editor, including play mode, it uses DestroyImmediate with asset
                    // destruction allowed; in players it uses the deferred Destroy.
                    if(m.mainTexture != null)
                    {
                        if(!Application.isEditor)
                            Object.Destroy(m.mainTexture);
                        else 
                            Object.DestroyImmediate(m.mainTexture, true);
                    }
                    m.mainTexture = tex;
                }
                // The coroutine yields once for every material, matched or not, so a bundle with N
                // materials spreads this work over at least N frames.
                yield return null;
            }
        }
        // Only the dictionary is cleared here; the textures stay referenced by the materials they
        // were assigned to.
        matex.Clear();
    }

    /// <summary>
    /// This synchronous variant reads files with File.ReadAllBytes inside the coroutine and caches
    /// them by file name, so a file shared by several materials is read once per call. Each
    /// material takes the first row whose column 0 equals its name.
    /// </summary>
    public static IEnumerator setTexturesToMaterials0(string prefix, AssetBundle assetBundle)
    {
        string[,] mtArray = getMaterialTextureArray(prefix);
        if(mtArray == null)
            yield break;
        int rows = mtArray.GetLength(0);
        string path = getTexturesPath(prefix) + '/';
        Dictionary<string,Texture2D> textures = new Dictionary<string,Texture2D>(rows);
        foreach(Object o in assetBundle.LoadAll(typeof(Material)))
        {
            if(o is Material)
            {
                Material m = (Material)o;
                string matName = m.name;
                string texName = null;
                for(int i = 0; i < rows; i++)
                    if(matName.Equals(mtArray[i, 0]))
                    {
                        texName = mtArray[i, 1];
                        break;
                    }
                if(texName != null)
                {
                    Texture2D tex;
                    // On a miss, TryGetValue sets tex to null. If the file is then absent, tex
                    // stays null and the material is left untouched.
                    if(!textures.TryGetValue(texName, out tex))
                    {
                        string fileName = path + texName;
                        if(File.Exists(fileName))
                        {
                            byte[] bytes = File.ReadAllBytes(fileName);
                            if(bytes != null)
                            {
                                // The texture starts as a 1x1 placeholder; LoadImage replaces its
                                // size and pixels with the decoded image.
                                tex = new Texture2D(1, 1);
                                tex.LoadImage(bytes);
                                textures.Add(texName, tex);
                            }
                        }
                    }
                    if(tex != null)
                    {
                        if(m.mainTexture != null)
                        {
                            if(!Application.isEditor)
                                Object.Destroy(m.mainTexture);
                            else 
                                Object.DestroyImmediate(m.mainTexture, true);
                        }
                        m.mainTexture = tex;
                    }
                }
                yield return null;
            }
        }
        // Only the cache dictionary is cleared; the textures remain in use by the materials.
        textures.Clear();
    }
    #endregion
}
