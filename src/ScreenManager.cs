/*
 * Keeps a single ScreenManager alive and uses it to run a stack of UI screens with one message box
 * on top, to route the back key, and to show a chosen screen after each level load. It also loads
 * hero, enemy and fight-scene prefabs from asset bundles as coroutines. The public loaders wrap a
 * private loader that maps an id to a bundle/asset pair, checks AssetBundleCache, and loads the
 * asset asynchronously. When loading fails, heroes fall back to the stub bot (id 9) and scenes
 * fall back to scene 13. Results are delivered through callbacks once the enumerator finishes, so
 * each enumerator must be run to its end. Start registers the instance, sets up sizing and fonts,
 * loads weapons and audio, and then lets LateUpdate start the network connection once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Picks which screen OnLevelWasLoaded shows after the next level load. OnLevelWasLoaded then
/// resets the field to None, so each value is used once.
/// </summary>
public enum ScreenLoad
{
    None,
    ScreenInit,
    ScreenLocation,
    ScreenFight,
    ScreenFightResult,
    ScreenSimulEnter
}

public class ScreenManager : MonoBehaviour
{
    public string[] heroesIcons;

    public UIPanel _panel;
    public UIPanel _panelMsgBox;
    public UIPanel _panelBackground;
    public GSize gSize;

    private Stack<ScreenParent> screens = new Stack<ScreenParent>();
    private ScreenParent currentScreen = null;
    private static ScreenMsgBox messageBox = null;

    private static ScreenManager _instance;

    public ScreenLoad screenLoad = ScreenLoad.None;

    /// <summary>
    /// Indexed by hero id, each entry holds the asset bundle name and then the asset name. Ids 22
    /// and 23 have empty bundle names; the public getHeroPrefab loads them from Resources instead.
    /// Id 9 is the stub bot used as a fallback.
    /// </summary>
    public readonly string[][] heroAB = new string[][] {
        new string[]{"Heroes","Hero"},
        new string[]{"HeroesWomen","HeroWoman"},
        new string[]{"Heroes","Hero2"},
        new string[]{"HeroesWomen","HeroWoman2"},
        new string[]{"Narcomaniac","Narcomaniac"},
        new string[] {"Pig", "Pig"},
        new string[] {"Mushroom", "Mushroom"},
        new string[] {"Agrimony", "Agrimony"},
        new string[] {"Sectarian", "Sectarian"},
        new string[] {"Scarecrow", "Scarecrow"},
        new string[] {"Dracula", "Dracula"},
        new string[] {"WolfMain", "WolfMain"},
        new string[] {"Zombie", "Zombie"},
        new string[] {"Gopnik", "Gopnik"},
        new string[] {"KnightMain", "KnightMain"},
        new string[] {"DarkMain", "DarkMain"},
        new string[] {"Goblins", "GoblinsMain"},
        new string[] {"Galem", "Galem"},
        new string[] {"NinjaMain", "NinjaMain"},
        new string[] {"MechanicMan", "MechanicMan"},
        new string[] {"Specter", "Specter"},
        new string[] {"Bulldog", "Bulldog"},
        new string[] {"", "HeroWoman"},
        new string[] {"", "HeroWoman2"}
    };

    public readonly string[] questGivers = new string[] {
        "QuestGiverGrandfather",
        "QuestGiverMerchant",
        "QuestGiverWarrior",
        "QuestGiverDrunkard",
        "QuestGiverWoman",
        "QuestGiverSkeleton",
        "QuestGiverSpy",
    };

    /// <summary>
    /// Indexed by scene id. loadScenePrefab uses each name as both the bundle name and the asset
    /// name. Index 13, "School", is the default scene.
    /// </summary>
    public static readonly string[] fightScenesAB = new string[] {
        "Swamp",
        "Cemetery",
        "Town1",
        "Town2",
        "Town3",
        "Steading1",
        "Steading2",
        "Steading3",
        "Cottage1",
        "Cottage2",
        "Canyon",
        "Catacombs",
        "Cave",
        "School",
        "Forest",
        "Armory",
        "Crossroads",
        "Sewerage",
        "DeadCity",
        "Castle",
        "Ashes",
        "Storage",
        "Grot",
        "InsideTheCastle",
    };

    #region unity
    /// <summary>
    /// Stays null until the first instance's Start runs. Any later instance destroys its own
    /// component.
    /// </summary>
    public static ScreenManager Instance
    {
        get {
            return _instance;
        }
    }

    /// <summary>
    /// Steps the inner coroutine by hand so its yields pass through to the caller. Enemies are
    /// cached for 40 seconds, compared with 600 for heroes. A null result triggers one more
    /// stub-bot load, which can itself give null.
    /// </summary>
    public IEnumerator getEnemyPrefab(int id, System.Action<GameObject> aGameObject)
    {
        GameObject prefab = null;

        IEnumerator e;

        try {
            e = getHeroPrefabWithCache(id, 40, (value) => {
                prefab = value;
            });
        }
        catch {
            e = getStubBot((value) => {
                prefab = value;
            });
        }

        while (e.MoveNext()) {
            yield return e.Current;
        }

        if (prefab == null) {
            e = getStubBot((value) => {
                prefab = value;
            });
            while (e.MoveNext()) {
                yield return e.Current;
            }

        }

        aGameObject(prefab);
    }

    /// <summary>
    /// Ids 22 and 23 come straight from Resources and bypass bundles and the cache, so a missing
    /// resource gives null with no stub fallback. Every other id goes through the cached bundle
    /// path and is kept for 600 seconds.
    /// </summary>
    public IEnumerator getHeroPrefab(int id, System.Action<GameObject> aGameObject)
    {
        GameObject prefab = null;

        if (id == 22) {
            prefab = Resources.Load<GameObject>("Prefabs/Hr/HeroWoman");
        } else if (id == 23) {
            prefab = Resources.Load<GameObject>("Prefabs/Hr/HeroWoman2");
        }
        else
        {
            IEnumerator e = getHeroPrefabWithCache(id, 600, (value) =>
            {
                prefab = value;
            });
            while (e.MoveNext())
            {
                yield return e.Current;
            }
        }

        aGameObject(prefab);
    }

    /// <summary>
    /// Adds a freshly loaded prefab to AssetBundleCache with the given lifetime. Prefabs already
    /// taken from the cache are not added again.
    /// </summary>
    private IEnumerator getHeroPrefabWithCache(int id, int cacheTimeSeconds, System.Action<GameObject> aGameObject)
    {
        GameObject prefab = null;

        string cacheKey = null;
        bool fromCache = false;

        IEnumerator e = getHeroPrefab(id, (p, k, c) =>
        {
            prefab = p; cacheKey = k; fromCache = c;
        });

        while (e.MoveNext()) {
            yield return e.Current;
        }

        // A stub bot from the fallback path carries no key, so it is never cached under the
        // requested hero's key.
        if (!fromCache && !string.IsNullOrEmpty(cacheKey) && prefab != null) {
            AssetBundleCache.Instance.addIfAbsent(cacheKey, prefab, cacheTimeSeconds);
        }

        aGameObject(prefab);
    }

    /// <summary>
    /// Calls back with the prefab, its cache key, and whether it came from the cache. An id at or
    /// past the end of heroAB has no entry and goes straight to the stub path.
    /// </summary>
    private IEnumerator getHeroPrefab(int id, System.Action<GameObject, string, bool> aGameObject) 
    {
        GameObject result = null;

        string[] strs = id >= heroAB.Length ? null : heroAB[id];

        string key = null;
        bool fromCache = false;

        IEnumerator e;

        if (strs != null) {
            var assetBundleName = strs[0];
            var assetName = strs[1];

            // The key combines the bundle, the asset and the type. The cache lookup and the later
            // addIfAbsent must use this same key.
            key = AssetBundleCache.generateKey(assetBundleName, assetName, typeof(GameObject));

            result = (GameObject)AssetBundleCache.Instance.getValue(key);
            fromCache = result != null;

            if (!fromCache) {
                // Bundles flagged by isHvAsset need their textures set on materials before the
                // asset loads, so that step runs first.
                var isHvAsset = AssetBundleManager.isHvAsset(assetBundleName);
                var ab = AssetBundleManager.create(assetBundleName, isHvAsset);

                if (ab != null) {
                    if (isHvAsset) {
                        e = AssetBundleManager.setTexturesToMaterials(assetBundleName, ab);
                        while (e.MoveNext()) {
                            yield return e.Current;
                        }
                    }

                    // Polls the load request once per frame until it completes.
                    var req = ab.LoadAsync(assetName, typeof(GameObject));
                    while (!req.isDone) {
                        yield return null;
                    }
                    result = (GameObject)req.asset;

                    // Unload(false) releases the bundle's data but keeps the loaded prefab usable.
                    ab.Unload(false);
                }
            }
        }

        // Excluding id 9 stops the recursion that getStubBot would otherwise start.
        if (result == null && id != 9) {
            key = null;
            e = getStubBot((value) => {
                result = value;
            });
            while (e.MoveNext()) {
                yield return e.Current;
            }
        }

        aGameObject(result, key, fromCache);
    }

    public IEnumerator getStubBot(System.Action<GameObject> aGameObject) 
    {
        GameObject result = null;

        // The stub is hero id 9. getHeroPrefab does not fall back for id 9 itself, so a stub that
        // fails to load gives null.
        IEnumerator e = getHeroPrefab(9, (go, k, vcache) => { result = go; });
        while (e.MoveNext()) {
            yield return e.Current;
        }

        aGameObject(result);
    }

    /// <summary>
    /// Scene ids out of range are replaced by 13: for example, -1 or 30 loads "School". If scene 5
    /// fails to load, the method calls itself once with 13.
    /// </summary>
    public IEnumerator loadScenePrefab(int sceneId, System.Action<GameObject> aGameObject) 
    {
        int defId = 13;

        if (sceneId < 0 || sceneId >= fightScenesAB.Length) {
            sceneId = defId;
        }

        string sceneName = fightScenesAB[sceneId];

        bool isHvAsset = AssetBundleManager.isHvAsset(sceneName);

        GameObject prefab = null;

        IEnumerator e = null;

        AssetBundle ab = null;

        // Exceptions from creating the bundle or its texture step are swallowed. If the bundle
        // stays null, no prefab loads and the default scene is tried.
        try {
            ab = AssetBundleManager.create(sceneName, isHvAsset);

            if (ab != null) {
                if (isHvAsset) {
                    e = AssetBundleManager.setTexturesToMaterials(sceneName, ab);
                }
            }
        }
        catch {

        }

        if (e != null) {
            while (e.MoveNext()) {
                yield return e.Current;
            }
        }

        if (ab != null) {
            var req = ab.LoadAsync(sceneName, typeof(GameObject));

            if (req != null) {
                while (!req.isDone) {
                    yield return null;
                }
                prefab = (GameObject)req.asset;
            }
            ab.Unload(false);
        }

        // The default scene is loaded recursively, once: if scene 13 itself gives no prefab, the
        // result is null.
        if (prefab == null && sceneId != defId) {
            e = loadScenePrefab(defId, (value) => {
                prefab = value;
            });
            while (e.MoveNext()) {
                yield return e.Current;
            }
        }

        aGameObject(prefab);
    }

    /// <summary>
    /// Waits frame by frame until Resources.UnloadUnusedAssets has finished.
    /// </summary>
    public static IEnumerator unloadUnusedAssets()
    {
        AsyncOperation ao = Resources.UnloadUnusedAssets();
        while (!ao.isDone) {
            yield return null;
        }
    }


    //==============================================
    //                      Unity
    //==============================================

    public void clear()
    {
        // The stack is replaced rather than popped, so onStackLeave is not called for the screens
        // it held.
        hideCurrentScreen();
        screens = new Stack<ScreenParent>();
        if (messageBox != null) {
            messageBox.hide(this);
        }
        messageBox = null;
    }


    /// <summary>
    /// The component stays disabled during setup, so Update and LateUpdate do not run until the
    /// weapons and audio are ready. Network processing stays blocked until OnLevelWasLoaded
    /// releases it. A second instance removes only its own component.
    /// </summary>
    IEnumerator Start()
    {
        enabled = false;

        if (_instance == null) {
            _instance = this;

            NetworkManagerAsync.instance.setBlockProcessing(true);

            this.init();

            yield return StartCoroutine(AssetBundleManager.createWeapons());

            GameObject go = AssetBundleManager.createAudio();
            go.transform.parent = this.transform;

            doReconnect = true;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            enabled = true;
        } else
            UnityEngine.Object.Destroy(this);
    }
    
    /// <summary>
    /// The back key does nothing when there is no current screen. ScreenParent.isLocked also stops
    /// it from reaching the screen.
    /// </summary>
    void Update()
    {
        // While a message box is showing, the back key goes only to it; a box hidden with its
        // screen leaves the key to the current screen.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (currentScreen != null) {
                if (messageBox != null && messageBox.isShowed()) {
                    messageBox.onEscapePressed();
                } else if (!ScreenParent.isLocked()) {
                    currentScreen.onEscapePressed();
                }
            }
        }
    }

    /// <summary>
    /// A one-shot flag set at the end of Start, so connectShedule runs on the first LateUpdate
    /// after setup.
    /// </summary>
    private bool doReconnect;
    void LateUpdate()
    {
        if (doReconnect) {
            doReconnect = false;
            NetworkManagerAsync.instance.connectShedule();
        }
    }

    /// <summary>
    /// Hiding the current screen also hides the message box. The new screen becomes current without
    /// being shown here.
    /// </summary>
    public void pushScreen(ScreenParent screen)
    {
        hideCurrentScreen();
        screens.Push(screen);
        currentScreen = screen;
    }

    public void hideCurrentScreen()
    {
        if (currentScreen != null)
            hideScreen(currentScreen);
    }

    private void hideScreen(ScreenParent screen)
    {
        if (messageBox != null)
            messageBox.hide(this);
        screen.hide(this);
    }

    /// <summary>
    /// Only one message box is tracked, so a new one hides the previous one first.
    /// </summary>
    public void pushMsgBox(ScreenMsgBox msgBox)
    {
        if (messageBox != null)
            messageBox.hide(this);
        messageBox = msgBox;
    }

    /// <summary>
    /// Forgets the box without hiding it.
    /// </summary>
    public void popMsgBox()
    {
        messageBox = null;
    }

    /// <summary>
    /// Empties the stack through popScreen, so each removed screen gets onStackLeave. This only
    /// happens when a current screen exists; otherwise any entries already on the stack remain
    /// below the new root.
    /// </summary>
    public void pushRootScreen(ScreenParent screen)
    {
        if (currentScreen != null) {
            hideScreen(currentScreen);
            while (screens.Count > 0) {
                popScreen();
            }
        }
        screens.Push(screen);
        currentScreen = screen;
    }

    public ScreenParent getCurrentScreen() 
    {
        return currentScreen;
    }

    /// <summary>
    /// Stack.Pop throws InvalidOperationException on an empty stack. Callers rely on the stack
    /// holding at least one screen.
    /// </summary>
    private ScreenParent popScreen()
    {
        ScreenParent top = screens.Pop();
        top.onStackLeave();
        return top;
    }

    /// <summary>
    /// Removes the current screen, then also pops the previous screen before showing it; only the
    /// first gets onStackLeave. The message box is shown again over it. With nothing left on the
    /// stack, the app quits after a blackout.
    /// </summary>
    public void showPreviousScreen()
    {
        popScreen();
        if (screens.Count > 0) {
            ScreenParent screen = screens.Pop();
            screen.show(this);
            if (messageBox != null)
                messageBox.show(this);
        } else {
            exitWithBlackout();
        }
    }

    /// <summary>
    /// Pops the stack top and hides currentScreen, which only match when the top of the stack is
    /// the current screen.
    /// </summary>
    public void popAndHideCurrentScreen()
    {
        popScreen();
        hideScreen(currentScreen);
        currentScreen = null;
    }

    /// <summary>
    /// Invoke calls exit by name after 0.1 seconds, so renaming exit breaks this.
    /// </summary>
    public void exitWithBlackout()
    {
        Invoke("exit", 0.1f);
    }

    /// <summary>
    /// Runs the dark transition and quits the application when it finishes.
    /// </summary>
    void exit()
    {
        ScreenManager manager = ScreenManager.Instance;
        ScreenParent.screenDarkActionOnQuit(manager, delegate
        {
            Application.Quit();
        });
    }

    /// <summary>
    /// Uses GSize's comparison operator: a screen larger than G480 gets G800, and any other screen
    /// gets G480.
    /// </summary>
    public static GSize getGSizeInit()
    {
        return new GSize(ScreenUtils.screenWidth, ScreenUtils.screenHeight) > GSize.G480 ? GSize.G800 : GSize.G480;
    }

    /// <summary>
    /// Setting the UIRoot manual height to the screen height makes the NGUI root match the device's
    /// pixel height. The chosen gSize is passed to LocationSizeSetup on this object.
    /// </summary>
    private void init()
    {
        gSize = getGSizeInit();

        FontManager.Instance.setFonts();

        string language = "English";
        Localization.language = language;
        Localization.language = language;

        gameObject.GetComponent<LocationSizeSetup>().setSize(gSize);

        GameObject root = GameObject.Find("UI Root (2D)");
        root.GetComponent<UIRoot>().manualHeight = ScreenUtils.screenHeight;
    }

    /// <summary>
    /// The panels are looked up by name after every load because each level brings its own
    /// instances. The Location level also lets ScreenMsgBox check for a box, and the Fight level
    /// hands fight components to the network layer. Every load ends by unblocking network
    /// processing.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        string levelName = Application.loadedLevelName;
        _panel = GameObject.Find("Panel").GetComponent<UIPanel>();
        _panelMsgBox = GameObject.Find("PanelMsgBox").GetComponent<UIPanel>();
        _panelBackground = GameObject.Find("PanelBackground").GetComponent<UIPanel>();

        switch (screenLoad) {
        case ScreenLoad.ScreenInit:
            new ScreenInit().show(this);
            break;
        case ScreenLoad.ScreenLocation:
            ScreenLocation.Instance.show(this);

            if (AccountManager.Instance.PinState == PacketEmailPinState.State.PIN) {
                ScreenEmailBindVerify.Instance.show(this);
            }

            break;
        case ScreenLoad.ScreenFight:
            ScreenFight.Instance.show(this);
            break;
        case ScreenLoad.ScreenFightResult:
            ScreenFightResult.Instance.show(this);
            break;
        case ScreenLoad.ScreenSimulEnter:
            new ScreenInit().show(this);
            ScreenMsgBox.showReconnect("SimulEnter");
            break;
        }

        screenLoad = ScreenLoad.None;

        if ("Location" == levelName) {
            NetworkManagerAsync.instance.setBlockProcessing(false);
            ScreenMsgBox.Instance.check();
        }
        
        if ("Fight" == levelName) {            
            NetworkManagerAsync.instance.SetFightComponentsToContext();
        }
        
        NetworkManagerAsync.instance.setBlockProcessing(false);
    }

    void OnDestroy()
    {
    }

    #endregion

    /// <summary>
    /// No entry in heroAB is null, so this returns id for every index in range. An out-of-range id
    /// throws IndexOutOfRangeException.
    /// </summary>
    public int getHeroPrefabId(int id) {
        return heroAB[id] == null ? 0 : id;
    }

    /// <summary>
    /// Only the current screen is rebuilt: it is hidden and then refreshed. Any other screen is
    /// left unchanged.
    /// </summary>
    public void refreshIfCurrent(ScreenParent screen)
    {
        if (getCurrentScreen() == screen) {
            screen.hide(this);
            screen.refresh(this);
        }
    }

    private void applicationQuit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Static pass-through to ScreenParent.showScreen.
    /// </summary>
    public static void showScreen(ScreenParent screen)
    {
        ScreenParent.showScreen(screen);
    }
}
