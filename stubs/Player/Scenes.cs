// Stands in for the scenes and built-in assets of the Unity player: the objects that each scene's code looks up, and the
// prefabs and text it loads from Resources or from the bundles, built from code with blank engine objects where art would be.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
    // The scene the player starts in: the resource check.
    public const string First = "CheckResourcesOnStart";

    // Assets of the player itself (not the game's): the resource screens' UI, the fight's settings button, blank atlases.
    const string ResourcesGui = "Player/ResourcesGui", FightSettings = "Player/FightSettings", Atlas = "Player/Atlas/";
    // The parts of the hero and monster models (the main model, a blank effect) and the scenes of the screens with a model.
    const string Body = "Player/Body", Effect = "Player/Effect", SceneObjects = "Prefabs/Scenes/";

    static readonly Dictionary<string, Func<Object>> builders = new Dictionary<string, Func<Object>>
    {
        { "Prefabs/MissingAssetBundles", () => prefab("MissingAssetBundles", typeof(MissingAssetBundles)) },
        { "Prefabs/UI/ProgressWindow", progressWindow },
        { "Prefabs/UI/MessageWindow", messageWindow },
        { ResourcesGui, resourcesGui },
        { FightSettings, fightSettings },
        { "Audio:Audio", audio },
        { "Audio:FightAudio", () => prefab("FightAudio") },
        { "Prefabs/shopItem", shopItem },
        { Body, body },
        { Effect, () => effect("Effect") },
        { "Effects:Appearance", () => effect("Appearance") },
    };
    static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

    // Applies the settings and registers every scene under the name the game loads it by (in this order: the level
    // indices), and the player's built-in assets. Call after EnginePlayer.Reset and before EnginePlayer.LoadFirstScene.
    public static void register(PlayerSettings settings)
    {
        settings.apply();
        assets.Clear();
        Resources.Provider = resource;
        EnginePlayer.RegisterScene("CheckResourcesOnStart", checkResourcesOnStart);
        EnginePlayer.RegisterScene("ResourceLoading", resourceLoading);
        EnginePlayer.RegisterScene("Start", start);
        EnginePlayer.RegisterScene("Init", null);
        EnginePlayer.RegisterScene("Location", null);
        EnginePlayer.RegisterScene("Fight", fight);
        EnginePlayer.RegisterScene("Exit", () => obj("Exit").AddComponent<Exit>());
    }

    // The texts of Resources/ next to the player (PATH.txt or PATH.bytes: the settings UISettings reads, the built-in asset
    // bundle table), then the prefabs built here.
    static readonly string resourcesDir = Path.Combine(Path.GetDirectoryName(typeof(Scenes).Assembly.Location), "Resources");

    // The built-in asset at path, made once; null for what the player does not hold.
    public static Object resource(string path, Type type)
    {
        if (assets.TryGetValue(path, out Object found)) return found;
        foreach (string ext in new[] { ".txt", ".bytes" })
            if (type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(Path.Combine(resourcesDir, path + ext)))
                return assets[path] = new TextAsset(File.ReadAllBytes(Path.Combine(resourcesDir, path + ext))) { name = Path.GetFileName(path) };
        if (path.StartsWith(Atlas)) return assets[path] = prefab(path.Substring(Atlas.Length), typeof(UIAtlas));
        // The scene of a screen that shows a model holds the script of its name (ScreenShopScene, ScreenHunterBotScene...).
        string scene = path.StartsWith(SceneObjects) ? path.Substring(SceneObjects.Length) : null;
        if (scene != null) return assets[path] = prefab(scene, typeof(SceneObject).Assembly.GetType(scene));
        // The models of ScreenManager.heroAB (heroes 0-3 and 22-23, the others monsters), from their bundles or Resources.
        string[][] models = ScreenManager.Instance?.heroAB ?? new string[0][];
        int id = Array.FindIndex(models, m => path == m[0] + ":" + m[1] || m[0] == "" && path == "Prefabs/Hr/" + m[1]);
        if (id >= 0) return assets[path] = model(models[id][1], id < 4 || id >= 22);
        if (!builders.TryGetValue(path, out Func<Object> build))
            return path.StartsWith("Audio:") ? assets[path] = new AudioClip { name = path.Substring(6) } : null;
        return assets[path] = build();
    }

    static T asset<T>(string path) where T : Object => (T)Resources.Load(path, typeof(T));

    // The check of the downloaded bundles, with the resource screens' UI it creates.
    static void checkResourcesOnStart()
    {
        obj("CheckResources").AddComponent<CheckResourcesLocal>().guiPrototype = asset<GameObject>(ResourcesGui);
    }

    // The download of the missing bundles: "Main", which ResourceLoading.find and EMUI look up.
    static void resourceLoading()
    {
        GameObject main = obj("Main");
        main.AddComponent<UISettings>();
        main.AddComponent<Settings>();
        main.AddComponent<ResourceLoading>().guiPrototype = asset<GameObject>(ResourcesGui);
    }

    // The game: the script holder (kept across scenes by NetworkManagerAsync) and "UI Root (2D)" with the screens' panels.
    static void start()
    {
        GameObject holder = obj("ScriptHolder");
        LocationSizeSetup size = holder.AddComponent<LocationSizeSetup>();
        size.chatFont480 = new Font("chatFont480");
        size.chatFont800 = new Font("chatFont800");
        size.chatFont800woSmiles = new Font("chatFont800woSmiles");
        size.atlases = new[] { "a1", "a2", "a3", "a4" }.Select(a => asset<GameObject>(Atlas + a).GetComponent<UIAtlas>()).ToArray();
        foreach (FontName font in new[] { FontName.ALT_S, FontName.LehmannC, FontName.ChaparralPro_Bold })
            holder.AddComponent<CustomFont>().fontName = font;
        holder.AddComponent<Settings>();
        holder.AddComponent<GooglePurchaseNotificator>();
        holder.AddComponent<NetworkManagerAsync>();
        holder.AddComponent<ScreenManager>();

        GameObject root = obj("UI Root (2D)");
        root.AddComponent<UIRoot>();
        panel("PanelBackground", root, 0);
        panel("Panel", root, 1);
        panel("PanelMsgBox", root, 2);
    }

    // The fight: "Scene" with the fight's managers, and the panel its GUI is built on.
    static void fight()
    {
        GameObject scene = obj("Scene");
        scene.AddComponent<FightSetup>();
        scene.AddComponent<FightHeroManager>();
        scene.AddComponent<FightStateManager>();
        scene.AddComponent<FightGuiManager>().settingPrefab = asset<GameObject>(FightSettings);
        scene.AddComponent<FightAmunitionManager>();
        panel("fightPanel", null, 1);
    }

    // What CheckResourcesLocal.initGui instantiates as "UI Root 2D Resources": the root, the background that fades in,
    // and the window panel's anchors that the progress and message windows go to.
    static Object resourcesGui()
    {
        GameObject root = prefab("UI Root 2D Resources", typeof(UIRoot), typeof(EMUI));
        GameObject background = panel("BackgroundPanel", root, 0).gameObject;
        obj("Background", background).AddComponent<UITexture>().gameObject.AddComponent<Background>();
        GameObject window = panel("WindowPanel", root, 1).gameObject;
        obj("AnchorTop", window).AddComponent<UIAnchor>().side = UIAnchor.Side.Top;
        obj("AnchorBottom", window).AddComponent<UIAnchor>().side = UIAnchor.Side.Bottom;
        return root;
    }

    static Object progressWindow()
    {
        GameObject go = prefab("ProgressWindow", typeof(ProgressWindow));
        obj("Label", obj("Progress Bar", go, typeof(UISlider)), typeof(UILabel));
        obj("LabelCount", go, typeof(UILabel));
        return go;
    }

    // The message and two buttons whose clicks go to the window's handlers.
    static Object messageWindow()
    {
        GameObject go = prefab("MessageWindow", typeof(MessageWindow));
        MessageWindow window = go.GetComponent<MessageWindow>();
        obj("MessageLabel", go, typeof(UILabel));
        foreach (string name in new[] { "ButtonOk", "ButtonCancel" })
        {
            GameObject button = obj(name, go, typeof(UISprite), typeof(BoxCollider), typeof(UIButton));
            ButtonMessage message = button.AddComponent<ButtonMessage>();
            message.target = window;
            message.functionName = name == "ButtonOk" ? "onOkButtonClick" : "onCancelButtonClick";
            obj("Label", button, typeof(UILabel), typeof(UILocalize));
        }
        return go;
    }

    // The bundle Audio's prefab: the game's Audio with its music (looping) and sound sources; its other assets are clips.
    static Object audio()
    {
        GameObject go = prefab("Audio");
        Audio audio = go.AddComponent<Audio>();
        audio.mainAudio = go.AddComponent<AudioSource>();
        audio.mainAudio.loop = true;
        audio.secondAudio = go.AddComponent<AudioSource>();
        return go;
    }

    static Object fightSettings()
    {
        GameObject go = prefab("Settings", typeof(BoxCollider));
        obj("SettingsBackground", go, typeof(UISprite));
        return go;
    }

    // A row of the shop (ScreenShop.createFilterSlot0): the thing's card (info) and its outfit button, which holds the
    // name, style, level, durability, quantity and price labels, the buy button, the sell button and the repair mark.
    static Object shopItem()
    {
        T add<T>(string name, GameObject parent) where T : Component => obj(name, parent).AddComponent<T>();
        GameObject go = prefab("shopItem");
        ShopItemScript item = go.AddComponent<ShopItemScript>();
        GameObject info = obj("info", go);
        item.info = info.transform;
        item.infoAction = info.AddComponent<OnClickAction>();
        item.itemCollider = info.AddComponent<BoxCollider>();
        item.dragScrollView = info.AddComponent<UIDragScrollView>();
        item.infoBg = add<UISprite>("infoBg", info);
        item.infoSlot = add<UISprite>("infoSlot", info);
        item.infoImage = add<UISprite>("infoImage", info);
        item.infoLabel = add<UILabel>("infoLabel", info);

        GameObject outfit = obj("outfitItemButton", go);
        item.outfitItemButton = outfit.transform;
        item.outfitBg = outfit.AddComponent<UISprite>();
        item.outfitAction = outfit.AddComponent<OnClickAction>();
        item.outfitCollider = outfit.AddComponent<BoxCollider>();
        item.outfitDragScrollView = outfit.AddComponent<UIDragScrollView>();
        item.outfitRepair = add<UISprite>("outfitRepair", outfit);
        item.outfitSell = add<UISprite>("outfitSell", outfit);
        GameObject sell = obj("outfitSellButton", outfit, typeof(BoxCollider));
        item.outfitSellButton = sell.transform;
        item.outfitSellAction = sell.AddComponent<OnClickAction>();
        item.outfitSellSprite = add<UISprite>("outfitSellSprite", sell);
        GameObject buy = obj("outfitBuy", outfit, typeof(BoxCollider));
        item.outfitBuy = buy.transform;
        item.outfitBuyAction = buy.AddComponent<OnClickAction>();
        item.buyScale = buy.AddComponent<UIButtonScale>();
        item.outfitBuySprite = add<UISprite>("outfitBuySprite", buy);
        item.outfitBuyLabel = add<UILabel>("outfitBuyLabel", buy);
        item.outfitBuyLabel.gameObject.AddComponent<UILocalize>().key = "Buy";
        item.outfitName = add<UILabel>("outfitName", outfit);
        item.outfitStyle = add<UILabel>("outfitStyle", outfit);
        item.outfitStyleValue = add<UILabel>("outfitStyleValue", outfit);
        item.outfitLevel = add<UILabel>("outfitLevel", outfit);
        item.outfitLevelValue = add<UILabel>("outfitLevelValue", outfit);
        item.outfitDurability = add<UILabel>("outfitDurability", outfit);
        item.outfitDurabilityValue = add<UILabel>("outfitDurabilityValue", outfit);
        item.outfitQuantity = add<UILabel>("outfitQuantity", outfit);
        item.outfitQuantityValue = add<UILabel>("outfitQuantityValue", outfit);
        item.outfitPrice = add<UILabel>("outfitPrice", outfit);
        return go;
    }

    // A hero or monster model: Transformation with its main model and stun effect, the handlers of its actions (a bot's,
    // or a hero's with the blank effects of its super blows and the Armament that dresses its main model).
    static GameObject model(string name, bool hero)
    {
        Type actions = !hero ? typeof(BotAnimations) : name.StartsWith("HeroWoman") ? typeof(HeroGirlAni) : typeof(HeroAni);
        GameObject go = prefab(name, typeof(Transformation), actions), effect = asset<GameObject>(Effect);
        Transformation trm = go.GetComponent<Transformation>();
        trm.transformations = new[] { asset<GameObject>(Body) };
        trm.stunPrefab = effect;
        if (!hero) return go;
        go.AddComponent<Armament>();
        HeroImpl h = go.GetComponent<HeroImpl>();
        h.superSplesh = h.superSplesh1 = h.superSplesh2 = h.superSplesh3 = h.superAttack2 = h.wave = h.superSprey = effect;
        return go;
    }

    // The main model: an Animation whose default clip (idle) plays at once, the hands that Armament finds, and a hidden
    // armour piece for each style and body part, named as Weapon.armor looks them up (e.g. "EpicChest").
    static Object body()
    {
        GameObject go = prefab("Body");
        go.AddComponent<Animation>().clip = new AnimationClip { name = "idle" };
        obj(Armament.BASE_FOR_WEAPON_NAME, go);
        obj(Armament.BASE_FOR_SHIELD_NAME, go);
        foreach (string style in new[] { "Normal", "Defence", "Dodge", "Epic", "Damage" })
            foreach (string part in new[] { "Head", "Arms", "Chest", "Legs" }) obj(style + part, go, typeof(Renderer)).SetActive(false);
        return go;
    }

    // A blank effect: a particle system, with two children that hold one and an animation each.
    static Object effect(string name)
    {
        GameObject go = prefab(name, typeof(ParticleSystem));
        obj("Part1", go, typeof(ParticleSystem), typeof(Animation));
        obj("Part2", go, typeof(ParticleSystem), typeof(Animation));
        return go;
    }

    static GameObject prefab(string name, params Type[] components) => obj(name, null, components);

    static GameObject obj(string name, GameObject parent = null, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    static UIPanel panel(string name, GameObject parent, int depth)
    {
        UIPanel p = obj(name, parent).AddComponent<UIPanel>();
        p.depth = depth;
        return p;
    }
}

// Stands in for NGUI's UIButtonMessage: a click on its object calls the named method of the target (in a prefab, the target
// is remapped to the copy's own component when it is instantiated).
public class ButtonMessage : MonoBehaviour
{
    public MonoBehaviour target;
    public string functionName;

    void OnClick()
    {
        if (target != null) target.gameObject.SendMessage(functionName);
    }
}
