using System.Collections;

using UnityEngine;

public class Audio : MonoBehaviour
{
    private const string FIGHT = "Fight";
    private const string AUDIO_ASSET_NAME = "Audio";
    /// <summary>
    /// Set in Awake by the first Audio; every later instance removes its own component instead.
    /// </summary>
    private static Audio I;

    public static void PlayMain()
    {
        if (I.mainAudio.clip != null)
        {
            I.mainAudio.Play();
        }
        else
        {
            UnityEngine.Debug.LogError("Audio. Can't play. Audio clip is Null.");
        }
    }

    public static void StopMain()
    {
        I.mainAudio.Stop();
    }

    public static void playMain(AudioClip clip)
    {
        if (I.mainAudio.isPlaying)
        {
            StopMain();
        }
        I.mainAudio.clip = clip;
        PlayMain();
    }

    public static void playMain(string clipName)
    {
        if (I.mainAudio.isPlaying)
        {
            I.mainAudio.Stop();
        }
        // The bundle is opened only when the wanted clip differs from the loaded one; the same
        // track is still restarted, since playback was stopped above.
        if ((I.mainAudio.clip == null || !I.mainAudio.clip.name.Equals(clipName)))
        {
            I.mainAudio.clip = loadClip(clipName);
        }
        PlayMain();
    }

    public static void play(string clipName, bool loop = false)
    {
        // Returns before loading, so with sounds off no bundle is opened.
        if (!I.soundsEnabled)
        {
            return;
        }
        play(loadClip(clipName), loop);
    }

    public static void Stop()
    {
        I.secondAudio.Stop();
    }

    public static void Stop(string clipName)
    {
        var currClip = I.secondAudio.clip;

        // Stops only when the named clip is the current one, leaving any other sound playing.
        if (currClip != null && currClip.name == clipName)
        {
            I.secondAudio.Stop();
        }
    }

    /** Програє зувк. */
    private static void play(AudioClip clip, bool loop = false)
    {
        if (I.secondAudio.isPlaying)
        {
            Stop();
        }
        I.secondAudio.clip = clip;
        I.secondAudio.loop = loop;

        Play();
    }

    public static void Play()
    {
        if (!I.soundsEnabled)
        {
            return;
        }

        I.secondAudio.Play();
    }

    /// <summary>
    /// Opens the bundle on each call and unloads it with false, which keeps the loaded clip usable;
    /// a missing clip is logged and returned as null.
    /// </summary>
    public static AudioClip loadClip(string clipName)
    {
        AssetBundle ab = AssetBundleManager.create(AUDIO_ASSET_NAME);
        AudioClip clip = (AudioClip)ab.Load(clipName);
        ab.Unload(false);

        if (clip == null)
        {
            UnityEngine.Debug.LogError(string.Format("Can't read clip {0} form AssetBundle {1}", clipName, AUDIO_ASSET_NAME));
        }

        return clip;
    }

    public AudioSource mainAudio;
    public AudioSource secondAudio;

    GameObject addAudio(GameObject prefab)
    {
        GameObject go = Instantiate(prefab) as GameObject;
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    void OnApplicationPause(bool pause)
    {
        //если нас ставят на паузу - прекращаем воспроизведение
        //началась игра - он включит что надо
        if (pause)
        {
            StopMain();
        }
        else
        {
            OnLevelWasLoaded(Application.loadedLevel);
        }
    }

    public void OnLevelWasLoaded(int levelNum)
    {
        // Stopping by name cancels a still-waiting earlier run, so only the latest call decides
        // the track.
        StopCoroutine("OnLevelWasLoadedC");
        StartCoroutine("OnLevelWasLoadedC");
    }

    IEnumerator OnLevelWasLoadedC()
    {
        string clipName = null;
        // The Fight scene plays "fight"; the three start-up scenes leave clipName null, so music
        // stops; any other scene plays the lobby track.
        if (Application.loadedLevelName.Equals(FIGHT))
        {
            clipName = "fight";
            // The sound object is made once a fight; a resume or music switched on finds it there.
            if (GameObject.Find("FightAudio") == null)
            {
                yield return StartCoroutine(createFightSound());
            }
        }
        else if (!Application.loadedLevelName.Equals("InitResources")
          && !Application.loadedLevelName.Equals("Init")
          && !Application.loadedLevelName.Equals("Start"))
        {
            clipName = "Mobattle_lobby_3";
        }

        if (mainAudio.isPlaying && mainAudio.clip != null)
        {
            // A track that already matches keeps playing uninterrupted across the scene change.
            if (clipName == null || !clipName.Equals(mainAudio.clip.name))
            {
                mainAudio.Stop();
            }
        }

        yield return new WaitForSeconds(0.3f);
        // With music on and the right track already playing, neither branch runs.
        if (musicEnabled && !mainAudio.isPlaying && clipName != null)
        {
            playMain(clipName);
        }
        else if (!musicEnabled || clipName == null)
        {
            StopMain();
        }

    }

    void Start()
    {
        Settings settings = FindObjectOfType<Settings>();
        if (settings != null)
        {
            settings.setAudio();
        }

        
    }

    void Awake()
    {
        if (I == null)
        {
            I = this;

            DontDestroyOnLoad(gameObject);
        }
        else {
            // Removes only this component; its game object stays.
            Destroy(this);
        }
    }

    /// <summary>
    /// Starts false, so no music plays until setMusicEnabled(true) is called.
    /// </summary>
    private bool musicEnabled;
    public static void setMusicEnabled(bool enabled)
    {
        if (I != null)
        {
            I.musicEnabled = enabled;
            if (I.musicEnabled)
            {
                I.OnLevelWasLoaded(Application.loadedLevel);
            }
            else
            {
                StopMain();
            }
        }
    }

    /// <summary>
    /// Starts false; until setSoundsEnabled(true), play and Play return without sound.
    /// </summary>
    private bool soundsEnabled;
    public static void setSoundsEnabled(bool enabled)
    {
        if (I != null)
        {
            I.soundsEnabled = enabled;
        }
    }

    public static bool isSoundsEnabled()
    {
        return I.soundsEnabled;
    }

    /**
     * Загружает AssetBundle "Audio" и сождает оттуда звук.
     */
    private IEnumerator createFightSound()
    {
        AssetBundle ab = AssetBundleManager.create(AUDIO_ASSET_NAME);
        const string assetName = "FightAudio";
        AssetBundleRequest req = ab.LoadAsync(assetName, typeof(GameObject));

        while (!req.isDone)
        {
            yield return null;
        }
        if (req.asset != null)
        {
            // Renamed so the GameObject.Find check in OnLevelWasLoadedC matches, as Instantiate
            // adds a "(Clone)" suffix.
            GameObject go = (GameObject)Instantiate(req.asset);
            go.name = assetName;
        }
        else
        {
            UnityEngine.Debug.LogError(string.Format("Can't load {1} from {0}.", AUDIO_ASSET_NAME, assetName));
        }
        ab.Unload(false);
    }
}
