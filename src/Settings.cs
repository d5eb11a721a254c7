/*
 * Keeps the audio toggles, contact numbers, hint counter and resource-level values in one static
 * Settings instance, backed by PlayerPrefs. Awake applies fixed quality settings and registers the
 * instance. Start loads every value from PlayerPrefs. The static setters change only memory until
 * save() writes every value back and flushes. Each static accessor goes through instance, so none
 * may run before some Settings has woken.
 */
using UnityEngine;

public class Settings : MonoBehaviour
{
    private const string MUSIC_PREF = "music";
    private const string SOUNDS_PREF = "sounds";
    private const string PHONE_NUMBER_PREF = "phoneNumber";
    private const string WM_NUMBER_PREF = "wmNumber";
    private const string POT_HINT_SHOWED_PREF = "potHintShowed";
    private const string RESOURCES_LEVEL = "resourcesLevel";
    private const string RESOURCES_SEND = "resourcesSend";
    private const string RESOURCES_LEVEL_START = "resourcesLevelStart";
    private const string RESOURCES_LEVEL_STOP = "resourcesLevelStop";

    /// <summary>
    /// Taken by the first Settings whose Awake finds it empty. Later copies still apply quality
    /// settings and load their own fields, but the static accessors read only this one.
    /// </summary>
    private static Settings instance = null;

    private bool musicOn;
    private bool soundsOn;
    private string phoneNumber;
    private string webMoneyNumber;
    private int potHintShowed;
    private int resourcesLevel;
    private int resourcesLevelStart;
    private int resourcesLevelStop;
    private bool needToSendResourcesVersion;

    void Awake()
    {
        QualitySettings.antiAliasing = 2;
        QualitySettings.vSyncCount = 0;
        QualitySettings.masterTextureLimit = 0;
        QualitySettings.blendWeights = BlendWeights.FourBones;
        QualitySettings.pixelLightCount = 2;
        Application.targetFrameRate = 30;
        Debug.Log(string.Format("antiAliasing={0}, vSyncCount={1}, masterTextureLimit={2}, targetFrameRate={3}, activeColorSpace={4}, anisotropicFiltering={5}, desiredColorSpace={6}, lodBias={7}, maximumLODLevel={8}, maxQueuedFrames={9}, particleRaycastBudget={10}, pixelLightCount={11}, shadowCascades={12}, shadowDistance={13}, shadowProjection={14}, softVegetation={15}", QualitySettings.antiAliasing, QualitySettings.vSyncCount, QualitySettings.masterTextureLimit, Application.targetFrameRate, QualitySettings.activeColorSpace, QualitySettings.anisotropicFiltering, QualitySettings.desiredColorSpace, QualitySettings.lodBias, QualitySettings.maximumLODLevel, QualitySettings.maxQueuedFrames, QualitySettings.particleRaycastBudget, QualitySettings.pixelLightCount, QualitySettings.shadowCascades, QualitySettings.shadowDistance, QualitySettings.shadowProjection, QualitySettings.softVegetation));

        if (instance == null)
        {
            instance = this;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Until this runs, the static getters return field defaults: false for both audio flags,
        // null for the numbers and 0 for the counters. Absent string keys load as empty strings.
        phoneNumber = PlayerPrefs.GetString(PHONE_NUMBER_PREF);
        webMoneyNumber = PlayerPrefs.GetString(WM_NUMBER_PREF);

        // Music, sounds and the resources send flag default to on when nothing was ever saved; the
        // stored ints are 0 for off and 1 for on.
        musicOn = PlayerPrefs.GetInt(MUSIC_PREF, 1) == 0 ? false : true;
        soundsOn = PlayerPrefs.GetInt(SOUNDS_PREF, 1) == 0 ? false : true;

        potHintShowed = PlayerPrefs.GetInt(POT_HINT_SHOWED_PREF, 0);
        resourcesLevel = PlayerPrefs.GetInt(RESOURCES_LEVEL, 0);
        needToSendResourcesVersion = (PlayerPrefs.GetInt(RESOURCES_SEND, 1) == 0) ? false : true;
        resourcesLevelStart = PlayerPrefs.GetInt(RESOURCES_LEVEL_START, 0);
        resourcesLevelStop = PlayerPrefs.GetInt(RESOURCES_LEVEL_STOP, 0);

        // Audio gets the loaded flags only when an Audio object exists at this point; the toggle
        // methods below do not call setAudio.
        if (FindObjectOfType<Audio>() != null)
        {
            setAudio();
        }
    }

    /// <summary>
    /// Changes only the in-memory flag and returns the new value; it is persisted only by save().
    /// </summary>
    public static bool toggleMusic()
    {
        instance.musicOn = !instance.musicOn;

        return instance.musicOn;
    }

    public static bool isMusic()
    {
        return instance.musicOn;
    }

    public static bool toggleSounds()
    {
        instance.soundsOn = !instance.soundsOn;

        return instance.soundsOn;
    }

    public static bool isSounds()
    {
        return instance.soundsOn;
    }

    public static void setPhoneNumber(string phoneNumber)
    {
        instance.phoneNumber = phoneNumber;
    }

    public static string getPhoneNumber()
    {
        return instance.phoneNumber;
    }

    public static void setWebMoneyNumber(string wmNumber)
    {
        instance.webMoneyNumber = wmNumber;
    }

    public static string getWebMoneyNumber()
    {
        return instance.webMoneyNumber;
    }

    /// <summary>
    /// Counts calls rather than setting a flag, so isPotHintShowed turns true from the third call
    /// on: 0, 1, 2, then 3 ≥ 3.
    /// </summary>
    public static void setPotHintShowed()
    {
        instance.potHintShowed++;
    }

    public static bool isPotHintShowed()
    {
        return instance.potHintShowed >= 3;
    }

    /// <summary>
    /// A null phoneNumber or webMoneyNumber is not written, so the value already in PlayerPrefs
    /// stays; an empty string does overwrite it.
    /// </summary>
    public static void save()
    {
        PlayerPrefs.SetInt(MUSIC_PREF, instance.musicOn == false ? 0 : 1);
        PlayerPrefs.SetInt(SOUNDS_PREF, instance.soundsOn == false ? 0 : 1);
        if (instance.phoneNumber != null)
        {
            PlayerPrefs.SetString(PHONE_NUMBER_PREF, instance.phoneNumber);
        }
        if (instance.webMoneyNumber != null)
        {
            PlayerPrefs.SetString(WM_NUMBER_PREF, instance.webMoneyNumber);
        }
        PlayerPrefs.SetInt(POT_HINT_SHOWED_PREF, instance.potHintShowed);

        PlayerPrefs.SetInt(RESOURCES_LEVEL, instance.resourcesLevel);
        PlayerPrefs.SetInt(RESOURCES_SEND, (instance.needToSendResourcesVersion == false) ? 0 : 1);

        PlayerPrefs.SetInt(RESOURCES_LEVEL_START, instance.resourcesLevelStart);
        PlayerPrefs.SetInt(RESOURCES_LEVEL_STOP, instance.resourcesLevelStop);

        PlayerPrefs.Save();
    }


    public static int getResourcesLevel()
    {
        return instance.resourcesLevel;
    }

    public static void setResourcesLevel(int resourcesLevel)
    {
        instance.resourcesLevel = resourcesLevel;
    }

    public static bool isNeedToSendResourcesVersion()
    {
        return instance.needToSendResourcesVersion;
    }

    /// <summary>
    /// Sets the flag stored under RESOURCES_SEND, which isNeedToSendResourcesVersion reads back.
    /// </summary>
    public static void sendNeedToSendResourcesVersion(bool value)
    {
        instance.needToSendResourcesVersion = value;
    }

    public static int getResourcesLevelStart()
    {
        return instance.resourcesLevelStart;
    }

    public static void setResourcesLevelStart(int resourcesLevelStart)
    {
        instance.resourcesLevelStart = resourcesLevelStart;
    }

    public static int getResourcesLevelStop()
    {
        return instance.resourcesLevelStop;
    }

    public static void setResourcesLevelStop(int resourcesLevelStop)
    {
        instance.resourcesLevelStop = resourcesLevelStop;
    }


    /// <summary>
    /// Uses this object's own fields, which match instance's only when this object is instance.
    /// </summary>
    public void setAudio()
    {
        Audio.setMusicEnabled(musicOn);
        Audio.setSoundsEnabled(soundsOn);
    }
}
