using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every screen. show puts the screen on ScreenManager's stack (or makes it the root after
/// showAsRoot) and builds the header: back button, title (screenName) and the player's state and
/// money; the screen builds its own content in panelScreen. hide destroys both. Statics hold what
/// all screens share: the screen lock, the darkening, the current location and the status bar.
/// </summary>
public abstract class ScreenParent
{
    public readonly float DISABLE_ALPHA = 0.5f;
    private const float DARK_TIME = 0.5f;

    public static int locationId;
    public static readonly List<int> notifyLocationIds = new List<int>();

    private static int level, health, healthMax, experience, experienceStart, experienceMax, moneyReal, moneyGame;
    private static UILabel stateLabel, moneyLabel;
    private static int lockCount;
    private static GameObject lockObject;
    private static UISprite dark;
    private static bool darkening;

    protected string screenName;
    protected UIPanel panelScreen;
    public GameObject object3d;
    private GameObject header;
    private bool asRoot;

    // Shows the screen as the bottom of a new stack; back from it leaves the game.
    public void showAsRoot(ScreenManager sm)
    {
        asRoot = true;
        show(sm);
    }

    public virtual void show(ScreenManager sm)
    {
        if (asRoot) {
            asRoot = false;
            sm.pushRootScreen(this);
        } else if (sm.getCurrentScreen() == this) {
            hide(sm);
        } else {
            sm.pushScreen(this);
        }
        createHeader(sm);
    }

    public virtual void hide(ScreenManager sm)
    {
        if (panelScreen != null) NGUITools.Destroy(panelScreen.gameObject);
        panelScreen = null;
        if (header != null) NGUITools.Destroy(header);
        header = null;
    }

    // Builds the screen again in place; ScreenManager.refreshIfCurrent hides it first.
    public virtual void refresh(ScreenManager sm)
    {
        show(sm);
    }

    public virtual void onEscapePressed()
    {
        onBackPressed();
    }

    public virtual void onBackPressed()
    {
        ScreenManager.Instance.showPreviousScreen();
    }

    // Called when the screen is popped off the stack.
    public virtual void onStackLeave()
    {
    }

    protected void disable(ImageButtonControl button)
    {
        button.disableFull(ScreenUtils.DISABLE_COLOR, DISABLE_ALPHA);
    }

    protected string getPhoneNumber()
    {
        return Settings.getPhoneNumber();
    }

    // Runs action unless the player is in a fight, in which case he is offered to leave it.
    protected void checkInFightConstrain(Action action)
    {
        if (UserState.Instance.InFight) {
            ScreenMsgBox.showFightNotAllowedDialog();
        } else {
            action();
        }
    }

    protected void checkInTournamentAndFightConstrain(Action action)
    {
        if (UserState.Instance.Tournament != null) {
            ScreenMsgBox.showAlreadyInTournamentDialog();
        } else {
            checkInFightConstrain(action);
        }
    }

    // Before joining a fight: not in another one, some health and some endurance left.
    protected void checkFightConstrains(Action action)
    {
        if (UserState.Instance.Health <= 0) {
            ScreenMsgBox.showNotEnoughHealtDialog();
        } else if (CharacterState.Instance.Endurance <= 0) {
            ScreenMsgBox.showNotEnoughEnduranceDialog();
        } else {
            checkInFightConstrain(action);
        }
    }

    public static void showScreen(ScreenParent screen)
    {
        screen.show(ScreenManager.Instance);
    }

    private void createHeader(ScreenManager sm)
    {
        Style style = ScreenUtils.getStyle();
        header = NGUITools.AddChild(sm._panel.gameObject);
        header.name = "header";
        float top = ScreenUtils.screenHeight / 2 - ScreenUtils.topLeft.y;
        float left = -ScreenUtils.screenWidth / 2 + ScreenUtils.topLeft.x;
        int w = ScaleUtils.scaledPosition(90), h = ScaleUtils.scaledPosition(36);
        ImageButtonControl back = ScreenUtils.addImageSlicedButton(header, "back", "a1_button-scale", "a1_button-scale-selected", w, h, style, "back");
        back.transform.localPosition = new Vector3(left + w / 2, top - h / 2);
        back.button.addClickEvent(onBackPressed);
        if (screenName != null) {
            ScreenUtils.addLabel(header, "title", style, screenName, UIWidget.Pivot.Top).transform.localPosition = new Vector3(0, top);
        }
        stateLabel = ScreenUtils.addLabel(header, "state", style, string.Empty, UIWidget.Pivot.TopLeft);
        stateLabel.transform.localPosition = new Vector3(left + w + ScreenUtils.topLeft.x, top);
        moneyLabel = ScreenUtils.addLabel(header, "money", style, string.Empty, UIWidget.Pivot.TopRight);
        moneyLabel.transform.localPosition = new Vector3(-left, top);
        updateHeader();
    }

    private static void updateHeader()
    {
        if (stateLabel != null) {
            stateLabel.text = Localization.Get("level") + " " + level + "  " + health + "/" + healthMax
                + "  " + (experience - experienceStart) + "/" + (experienceMax - experienceStart);
        }
        if (moneyLabel != null) {
            moneyLabel.text = FormatUtils.formatMoney(moneyReal, 0) + "  " + FormatUtils.formatMoney(0, moneyGame);
        }
    }

    public static void setState(int level, int health, int healthMax, int experience, int experienceStart, int experienceMax, int moneyReal, int moneyGame)
    {
        ScreenParent.level = level;
        ScreenParent.health = health;
        ScreenParent.healthMax = healthMax;
        ScreenParent.experience = experience;
        ScreenParent.experienceStart = experienceStart;
        ScreenParent.experienceMax = experienceMax;
        ScreenParent.moneyReal = moneyReal;
        ScreenParent.moneyGame = moneyGame;
        updateHeader();
    }

    // Shows the player's money again after it changed on this side.
    public static void updateMoney()
    {
        moneyReal = UserState.Instance.MoneyReal;
        moneyGame = UserState.Instance.MoneyGame;
        updateHeader();
    }

    public static void setLocation(Location location)
    {
        locationId = location.Id;
    }

    public static int getLocationId()
    {
        return locationId;
    }

    // Locations with news for the player; the location screen marks them.
    public static void addNotifyLocationId(int id)
    {
        if (!notifyLocationIds.Contains(id)) notifyLocationIds.Add(id);
        ScreenManager.Instance.refreshIfCurrent(ScreenLocation.Instance);
    }

    public static void removeNotifyLocationId(int id)
    {
        if (notifyLocationIds.Remove(id)) ScreenManager.Instance.refreshIfCurrent(ScreenLocation.Instance);
    }

    // Locks take the Escape key from the screens (see ScreenManager) and cover them with a collider
    // under the message box; each lock needs its unlock, directScreenUnlock drops them all.
    public static void screenLock(ScreenManager sm)
    {
        lockCount++;
        if (lockObject == null) {
            lockObject = NGUITools.AddChild(sm._panelMsgBox.gameObject);
            lockObject.name = "screenLock";
            UIWidget blocker = lockObject.AddComponent<UIWidget>();
            blocker.SetDimensions(ScreenUtils.screenWidth, ScreenUtils.screenHeight);
            blocker.depth = -1;
            NGUITools.AddWidgetCollider(lockObject);
        }
    }

    public static void screenUnlock()
    {
        if (lockCount > 0) lockCount--;
        if (lockCount == 0) directScreenUnlock();
    }

    public static void directScreenUnlock()
    {
        lockCount = 0;
        if (lockObject != null) NGUITools.Destroy(lockObject);
        lockObject = null;
    }

    public static bool isLocked()
    {
        return lockCount > 0;
    }

    // Fades the screen to black, then runs action; with stayDark the screen stays black until screenUnDark.
    public static void screenDarkAction(ScreenManager sm, Action action, bool stayDark)
    {
        darkening = true;
        sm.StartCoroutine(darkC(sm, action, stayDark));
    }

    public static void screenDarkActionOnQuit(ScreenManager sm, Action action)
    {
        screenDarkAction(sm, action, true);
    }

    // True from the start of a darkening until its action has run.
    public static bool darkInProgress()
    {
        return darkening;
    }

    private static IEnumerator darkC(ScreenManager sm, Action action, bool stayDark)
    {
        if (dark == null) {
            dark = ScreenUtils.addSlicedSprite(sm._panelMsgBox.gameObject, "dark", "a1_bg", ScreenUtils.screenWidth, ScreenUtils.screenHeight, UIWidget.Pivot.Center, 100);
            dark.color = new Color(0, 0, 0, 0);
        }
        for (float t = 0; t < DARK_TIME; t += Time.deltaTime) {
            if (dark != null) dark.alpha = t / DARK_TIME;
            yield return null;
        }
        if (dark != null) dark.alpha = 1f;
        if (action != null) action();
        darkening = false;
        if (!stayDark) screenUnDark();
    }

    public static void screenUnDark()
    {
        darkening = false;
        if (dark != null) NGUITools.Destroy(dark.gameObject);
        dark = null;
    }

    // Forgets all shared state, before the game starts over.
    public static void clean()
    {
        directScreenUnlock();
        screenUnDark();
        notifyLocationIds.Clear();
        locationId = 0;
        stateLabel = null;
        moneyLabel = null;
    }

    // The model codes to dress a hero in: head, arms, chest, legs (armour styles), weapon and shield.
    // They come from what the player wears, with preview in its slot drawn half transparent.
    private static readonly PacketThingType.UsesType[] MODEL_SLOTS = {
        PacketThingType.UsesType.HELMET, PacketThingType.UsesType.GLOVES, PacketThingType.UsesType.ARMOUR,
        PacketThingType.UsesType.BOOTS, PacketThingType.UsesType.WEAPON, PacketThingType.UsesType.SHIELD
    };

    public static void getModelArmour(PacketThingType preview, out int[] armour, out bool[] transparent)
    {
        armour = new int[MODEL_SLOTS.Length];
        transparent = new bool[MODEL_SLOTS.Length];
        for (int i = 0; i < MODEL_SLOTS.Length; i++) {
            int usesType = (int)MODEL_SLOTS[i];
            if (preview != null && preview.usesType == usesType) {
                armour[i] = preview.geometry;
                transparent[i] = true;
            } else {
                List<PacketThing> worn = CharacterState.Instance.getThingByUsesTypeWeared(usesType);
                if (worn != null && worn.Count > 0) armour[i] = worn[0].getThingType().geometry;
            }
        }
    }

    public void showModelArmour(PacketThingType preview)
    {
        if (object3d == null) return;
        int[] armour;
        bool[] transparent;
        getModelArmour(preview, out armour, out transparent);
        ScreenManager.Instance.StartCoroutine(setupHero(object3d, armour, transparent, Transformation.Actions.idle_shop.ToString(), Vector3.zero, false));
    }

    // Dresses a hero model (see getModelArmour), plays state on it and, with place, moves it to position.
    public static IEnumerator setupHero(GameObject hero, int[] armour, bool[] transparent, string state, Vector3 position, bool place)
    {
        Transformation trm = hero.GetComponent<Transformation>();
        while (trm.Main == null) yield return null;
        Transform body = trm.Main.transform;
        if (armour != null) {
            Weapon.armor(body, armour);
            Armament arms = hero.GetComponent<Armament>();
            if (arms != null) {
                arms.setCombatant(trm.Main);
                if (armour.Length > 4) arms.arm(armour[4]);
                if (armour.Length > 5) arms.shield(armour[5]);
            }
        }
        if (transparent != null) Weapon.transparent(body, transparent);
        yield return null;
        if (place) hero.transform.position = position;
        if (state != null) trm.playAni(state);
    }
}
