/*
 * Lets the player choose race 1 or 2 and male or female, shows the matching hero model, and
 * registers a new hero under a typed name. On first use, show sets the race from defaultRace and
 * creates the model scene once. create builds both button pairs and calls select, which marks the
 * chosen buttons and starts a coroutine that loads the model for characterId. hide destroys the
 * model and the scene and clears scene, which also ends any coroutine still waiting on it, so the
 * next show builds a new scene. race and female carry over between shows.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Making a new hero: race (preselected by PacketStartInit) and sex pick one of the four hero models,
/// the name is typed, and start registers the name and starts the game with that hero. The characters
/// button leads to the saved characters.
/// </summary>
public class ScreenStartSelect : ScreenParent
{
    private static readonly ScreenStartSelect _instance = new ScreenStartSelect();

    public static ScreenStartSelect Instance { get { return _instance; } }

    /// <summary>
    /// Any value other than 2 makes race 1 the first choice.
    /// </summary>
    public static int defaultRace;

    private int race;
    private bool female;
    private UIInput nameInput;
    private ImageButtonControl[] raceButtons;
    private ImageButtonControl[] sexButtons;
    private ScreenStartSelectScene scene;
    private Style style;
    private Style buttonStyle;

    // The hero models of ScreenManager.heroAB: 0 and 1 are the man and the woman of the first race, 2 and 3 of the second.
    private int characterId
    {
        // Race 2 adds 2 and female adds 1: race 1 male gives 0, race 2 female gives 3.
        get { return (race == 2 ? 2 : 0) + (female ? 1 : 0); }
    }

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("hero_select");
        base.show(_sm);
        bool small = _sm.gSize == GSize.G480;
        style = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 16 : 22, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
        buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 18 : 24, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        // race is 0 only before any choice, so later shows keep the last pick.
        if (race == 0) race = defaultRace == 2 ? 2 : 1;
        if (scene == null) scene = ScreenStartSelectScene.create();
        create(_sm);
    }

    private void create(ScreenManager _sm)
    {
        bool small = _sm.gSize == GSize.G480;
        int butW = ScaleUtils.scaledPosition(small ? 132 : 185), butH = ScaleUtils.scaledPosition(small ? 42 : 64);
        float x = ScreenUtils.screenWidth / 2 - butW / 2 - ScreenUtils.topLeft.x;
        panelScreen = ScreenUtils.addPanel(_sm._panel.gameObject, "panel", -1);
        GameObject p = panelScreen.gameObject;
        raceButtons = new ImageButtonControl[2];
        sexButtons = new ImageButtonControl[2];
        // Button i serves race i + 1 in the left column and male (i = 0) or female (i = 1) in the
        // right; rows sit 1.5 and 0.5 button heights above centre.
        for (int i = 0; i < 2; i++)
        {
            // Fresh locals r and f, so each delegate captures its own race or sex.
            int r = i + 1;
            raceButtons[i] = addButton(p, "race" + r, "race_" + r, butW, butH, new Vector3(-x, butH * (1.5f - i)), delegate { race = r; select(); });
            string marker = FormatUtils.raceMarker(r);
            if (marker != null) ScreenUtils.addSprite(raceButtons[i].gameObject, "marker", marker, UIWidget.Pivot.Left, 2).transform.localPosition = new Vector3(-butW / 2, 0);
            bool f = i == 1;
            sexButtons[i] = addButton(p, f ? "female" : "male", f ? "female" : "male", butW, butH, new Vector3(x, butH * (1.5f - i)), delegate { female = f; select(); });
        }
        UILabel nameLabel = ScreenUtils.addLabelLocalized(p, "nameTitle", style, "hero_name", UIWidget.Pivot.Bottom);
        ScreenUtils.setPosition(nameLabel.gameObject, UIWidget.Pivot.Bottom, new Vector3(0, 3 * butH));
        // The name field takes at most 20 characters.
        InputControl input = ScreenUtils.addInput(p, nameLabel.transform, ScaleUtils.scaledVector(small ? new Vector4(0, -130f, -28, 130) : new Vector4(0, -293f, -38, 293)), new Vector4(0, 0.5f, 0, 0.5f), 20,
                                                  UIInput.InputType.Standard, UIInput.KeyboardType.Default, UIInput.Validation.None, "hero_name", style);
        input.gameObject.name = "heroName";
        nameInput = input.input;
        // Start is centred at the bottom, with characters in the right column at the same height.
        addButton(p, "start", "start", butW, butH, new Vector3(0, -ScreenUtils.screenHeight / 2 + 1.5f * butH), onStartClick);
        addButton(p, "characters", "characters", butW, butH, new Vector3(x, -ScreenUtils.screenHeight / 2 + 1.5f * butH),
                  delegate { ScreenPersonageManage.Instance.show(ScreenManager.Instance); });
        // Marks the current choice and loads its model as soon as the screen is built.
        select();
    }

    private ImageButtonControl addButton(GameObject parent, string name, string key, int w, int h, Vector3 position, EventDelegate.Callback onClick)
    {
        ImageButtonControl button = ScreenUtils.addImageSlicedButton(parent, name, "a1_button-scale", "a1_button-scale-selected", w, h, buttonStyle, key);
        button.transform.localPosition = position;
        button.button.addClickEvent(onClick);
        return button;
    }

    // Marks the chosen race and sex and shows that hero.
    private void select()
    {
        for (int i = 0; i < 2; i++)
        {
            // Selection is shown by swapping to the selected sprite; the other button of each pair
            // is set back to the plain one.
            raceButtons[i].uisprite.spriteName = race == i + 1 ? "a1_button-scale-selected" : "a1_button-scale";
            sexButtons[i].uisprite.spriteName = female == (i == 1) ? "a1_button-scale-selected" : "a1_button-scale";
        }
        showModel();
    }

    private void onStartClick()
    {
        // A null value counts as empty and whitespace is trimmed; an empty name sends nothing.
        string name = nameInput.value == null ? string.Empty : nameInput.value.Trim();
        if (name.Length == 0) return;
        // The name and e-mail are registered first, then the game is started with the chosen model
        // id.
        NetworkManagerAsync.instance.sendStartNewReg(name, AccountManager.getEmail());
        NetworkManagerAsync.instance.sendStartNew(characterId);
    }

    private void showModel()
    {
        // No scene means no model is loaded, as after hide.
        if (scene != null) ScreenManager.Instance.StartCoroutine(showModelC(characterId));
    }

    // The models are loaded by the scene object; the one still chosen when its prefab is ready replaces the shown one.
    private IEnumerator showModelC(int id)
    {
        while (scene != null && !scene.IsReady) yield return null;
        // The scene may have been cleared by hide during the wait.
        if (scene == null) yield break;
        GameObject prefab = null;
        yield return scene.StartCoroutine(scene.getPrefab(id, value => prefab = value));
        // id was captured when loading began; if the choice has changed since, this load is
        // dropped and the newer coroutine shows its model.
        if (prefab == null || scene == null || id != characterId) yield break;
        if (object3d != null) Object.Destroy(object3d);
        // Placed in front of the camera and turned 180 degrees about the vertical axis.
        object3d = (GameObject)Object.Instantiate(prefab, new Vector3(0, -2.32f, 2.5f), Quaternion.AngleAxis(180, Vector3.up));
        object3d.name = "hero";
    }

    public override void hide(ScreenManager sm)
    {
        base.hide(sm);
        // The model and scene are removed, and scene is cleared so the next show creates a new one
        // and pending coroutines stop.
        if (object3d != null) Object.Destroy(object3d);
        object3d = null;
        SceneObject.destroy();
        scene = null;
    }
}
