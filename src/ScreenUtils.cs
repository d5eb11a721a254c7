/*
 * Static helpers that create NGUI widgets under a parent and set their common fields. Every widget
 * comes from addChild, which wraps NGUITools.AddChild and names the new object; the overload
 * chains fill in defaults and end in one full overload, so a change to a full overload reaches all
 * its callers. Buttons, check boxes, tabs, inputs, prices, progress bars and scroll views are
 * assembled from addSprite, addSlicedSprite and addLabel, and pivotPoint places children relative
 * to a size. The scroll views share createScrollView, which anchors a clipped panel to a target
 * and works out its clip region from the same offsets.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds the NGUI objects of the screens. Every object gets the name its caller passes, so a
/// screen's buttons can be found by that name; sprites take their atlas from LocationSizeSetup.
/// </summary>
public static class ScreenUtils
{
    /// <summary>
    /// Mid grey, used to tint disabled buttons, e.g. by ScreenTournamentSurvival.wait.
    /// </summary>
    public static readonly Color DISABLE_COLOR = new Color(0.5f, 0.5f, 0.5f);

    public static int screenWidth
    {
        get { return Screen.width; }
    }

    public static int screenHeight
    {
        get { return Screen.height; }
    }

    // The margin kept from a frame's top-left corner to its content.
    public static Vector2 topLeft
    {
        // Computed on every read: 10 design pixels each way, scaled by ScaleUtils.
        get { return ScaleUtils.scaledVector(new Vector2(10, 10)); }
    }

    public static float screenAspectRatio()
    {
        // The width is cast to float first, so 800 by 480 gives about 1.67 rather than the integer
        // 1.
        return (float)screenWidth / screenHeight;
    }

    public static Style getStyle()
    {
        // Same 14/18 size switch as the screens, but read from ScreenManager.getGSizeInit.
        bool small = ScreenManager.getGSizeInit() == GSize.G480;
        return StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, small ? 14 : 18, "FFDAB5", UILabel.Effect.Outline, Color.black, Vector2.one);
    }

    private static GameObject addChild(GameObject parent, string name)
    {
        GameObject go = NGUITools.AddChild(parent);
        go.name = name;
        return go;
    }

    // The point of the screen (UI space centred on the screen) that pivot names.
    private static Vector3 pivotPoint(UIWidget.Pivot pivot, float w, float h)
    {
        string p = pivot.ToString();
        // Example for 800 by 480: TopLeft gives (-400, 240), Bottom gives (0, -240), Center gives
        // (0, 0). Names containing "Left" or "Right" set x, names with "Top" or starting with
        // "Bottom" set y.
        return new Vector3((p.Contains("Left") ? -0.5f : p.Contains("Right") ? 0.5f : 0) * w, (p.Contains("Top") ? 0.5f : p.StartsWith("Bottom") ? -0.5f : 0) * h);
    }

    public static UIPanel addPanel(GameObject parent, string name)
    {
        return addPanel(parent, name, 0);
    }

    public static UIPanel addPanel(GameObject parent, string name, int depth)
    {
        UIPanel panel = addChild(parent, name).AddComponent<UIPanel>();
        // Panel depth orders whole panels; the screens pass -1 and the two-argument overload
        // passes 0.
        panel.depth = depth;
        return panel;
    }

    public static void setPosition(GameObject go, UIWidget.Pivot pivot)
    {
        setPosition(go, pivot, Vector3.zero);
    }

    // Places go at the given point of the screen, moved by offset.
    public static void setPosition(GameObject go, UIWidget.Pivot pivot, Vector3 offset)
    {
        go.transform.localPosition = pivotPoint(pivot, screenWidth, screenHeight) + offset;
    }

    public static UISprite addSprite(GameObject parent, string name, string spriteName, UIWidget.Pivot pivot)
    {
        return addSprite(parent, name, spriteName, pivot, 1);
    }

    public static UISprite addSprite(GameObject parent, string name, string spriteName, UIWidget.Pivot pivot, int depth)
    {
        UISprite sprite = addChild(parent, name).AddComponent<UISprite>();
        // The atlas is looked up by the sprite's name before the name is set on it.
        sprite.atlas = LocationSizeSetup.Instance.getAtlas(spriteName);
        sprite.spriteName = spriteName;
        sprite.pivot = pivot;
        sprite.depth = depth;
        // The sprite takes its image's own size, so addSprite takes no width or height.
        sprite.MakePixelPerfect();
        return sprite;
    }

    public static UISprite addSlicedSprite(GameObject parent, string name, string spriteName, int width, int height)
    {
        return addSlicedSprite(parent, name, spriteName, width, height, UIWidget.Pivot.Center, 0);
    }

    public static UISprite addSlicedSprite(GameObject parent, string name, string spriteName, int width, int height, UIWidget.Pivot pivot)
    {
        return addSlicedSprite(parent, name, spriteName, width, height, pivot, 0);
    }

    public static UISprite addSlicedSprite(GameObject parent, string name, string spriteName, int width, int height, UIWidget.Pivot pivot, int depth)
    {
        UISprite sprite = addChild(parent, name).AddComponent<UISprite>();
        sprite.atlas = LocationSizeSetup.Instance.getAtlas(spriteName);
        sprite.spriteName = spriteName;
        // Sliced sprites keep their corners while the middle stretches, which is why callers pass
        // 2 by 2 and let anchors set the real size.
        sprite.type = UISprite.Type.Sliced;
        sprite.pivot = pivot;
        sprite.depth = depth;
        sprite.SetDimensions(width, height);
        return sprite;
    }

    // Labels size themselves to their text; given a width they wrap to it, in at most maxLines lines (0: any).
    public static UILabel addLabel(GameObject parent, string name, Style style, string text, UIWidget.Pivot pivot)
    {
        return addLabel(parent, name, style, text, pivot, 0, 0, UILabel.Overflow.ResizeFreely, 1);
    }

    public static UILabel addLabel(GameObject parent, string name, Style style, string text, UIWidget.Pivot pivot, int depth)
    {
        return addLabel(parent, name, style, text, pivot, 0, 0, UILabel.Overflow.ResizeFreely, depth);
    }

    public static UILabel addLabel(GameObject parent, string name, Style style, string text, UIWidget.Pivot pivot, int width, int maxLines)
    {
        return addLabel(parent, name, style, text, pivot, width, maxLines, 1);
    }

    public static UILabel addLabel(GameObject parent, string name, Style style, string text, UIWidget.Pivot pivot, int width, int maxLines, int depth)
    {
        // A width above 0 fixes the width and lets the label wrap and grow in height; 0 lets it
        // size itself freely.
        return addLabel(parent, name, style, text, pivot, width, maxLines, width > 0 ? UILabel.Overflow.ResizeHeight : UILabel.Overflow.ResizeFreely, depth);
    }

    public static UILabel addLabel(GameObject parent, string name, Style style, string text, UIWidget.Pivot pivot, int width, int maxLines, UILabel.Overflow overflow, int depth)
    {
        UILabel label = addChild(parent, name).AddComponent<UILabel>();
        // A null style leaves NGUI's label defaults.
        if (style != null) style.apply(label);
        label.pivot = pivot;
        label.depth = depth;
        label.overflowMethod = overflow;
        if (width > 0) label.width = width;
        label.maxLineCount = maxLines;
        // The text is set last, after overflow, width and line limit, so its size is computed with
        // them.
        label.text = text;
        return label;
    }

    public static UILabel addLabelLocalized(GameObject parent, string name, Style style, string key, UIWidget.Pivot pivot)
    {
        return addLabel(parent, name, style, Localization.Get(key), pivot);
    }

    public static UILabel addLabelLocalized(GameObject parent, string name, Style style, string key, UIWidget.Pivot pivot, int depth)
    {
        return addLabel(parent, name, style, Localization.Get(key), pivot, depth);
    }

    public static UILabel addLabelLocalized(GameObject parent, string name, Style style, string key, UIWidget.Pivot pivot, int width, int maxLines, int depth)
    {
        return addLabel(parent, name, style, Localization.Get(key), pivot, width, maxLines, depth);
    }

    // A label on a button, which becomes the button's label.
    public static UILabel BAddLabel(ImageButtonControl button, Style style, string text, UIWidget.Pivot pivot, Vector3 position, UILabel.Overflow overflow)
    {
        // One depth above the button's sprite, so the label draws over it.
        UILabel label = addLabel(button.gameObject, "label", style, text, pivot, 0, 0, overflow, button.uisprite.depth + 1);
        label.transform.localPosition = position;
        // Replaces any label the button already had.
        button.label = label;
        return label;
    }

    public static UISprite BAddSprite(ImageButtonControl button, string spriteName, UIWidget.Pivot pivot, Vector3 position)
    {
        UISprite sprite = addSprite(button.gameObject, spriteName, spriteName, pivot, button.uisprite.depth + 1);
        sprite.transform.localPosition = position;
        return sprite;
    }

    // Keeps go at the screen's centre.
    public static UIAnchor addAnchor(GameObject go)
    {
        return addAnchor(go, null, Vector2.zero, UIAnchor.Side.Center);
    }

    // Keeps go at side of container (of the screen when null), moved by a fraction of its size.
    public static UIAnchor addAnchor(GameObject go, GameObject container, Vector2 relativeOffset, UIAnchor.Side side)
    {
        UIAnchor anchor = go.AddComponent<UIAnchor>();
        anchor.container = container;
        anchor.side = side;
        anchor.relativeOffset = relativeOffset;
        return anchor;
    }

    public static UIAnchor addAnchorWithPixelOffset(GameObject go, GameObject container, Vector2 pixelOffset, UIAnchor.Side side)
    {
        UIAnchor anchor = addAnchor(go, container, Vector2.zero, side);
        // The pixel offset comes on top of the side; the relative offset stays zero.
        anchor.pixelOffset = pixelOffset;
        return anchor;
    }

    public static ImageButtonControl addImageSlicedButton(GameObject parent, string name, string sprite, string pressedSprite, int width, int height, bool dragScroll)
    {
        // No style and no text, so this button has no label.
        return addImageSlicedButton(parent, name, sprite, pressedSprite, width, height, null, null, true, UIWidget.Pivot.Center, Vector3.zero, dragScroll);
    }

    public static ImageButtonControl addImageSlicedButton(GameObject parent, string name, string sprite, string pressedSprite, int width, int height, Style style, string text, UIWidget.Pivot pivot, Vector3 labelPosition)
    {
        return addImageSlicedButton(parent, name, sprite, pressedSprite, width, height, style, text, true, pivot, labelPosition, false);
    }

    // The label has the given width and sits at the button's edge that pivot names.
    public static ImageButtonControl addImageSlicedButton(GameObject parent, string name, string sprite, string pressedSprite, int width, int height, Style style, string text, bool localize, int labelWidth, UIWidget.Pivot pivot)
    {
        // The label sits at the button's pivot point, e.g. Left on a 200 by 60 button puts it at
        // (-100, 0), its left edge on the button's.
        ImageButtonControl button = addImageSlicedButton(parent, name, sprite, pressedSprite, width, height, style, text, localize, pivot, pivotPoint(pivot, width, height), false);
        // text must not be null here, since the label exists only when text is given.
        button.label.overflowMethod = UILabel.Overflow.ResizeHeight;
        button.label.width = labelWidth;
        return button;
    }

    // A sliced sprite that takes clicks, with a label when text is given (a key when localize is set);
    // dragScroll lets it drag the scroll view it is in.
    public static ImageButtonControl addImageSlicedButton(GameObject parent, string name, string sprite, string pressedSprite, int width, int height,
        Style style = null, string text = null, bool localize = true, UIWidget.Pivot pivot = UIWidget.Pivot.Center, Vector3 labelPosition = default(Vector3), bool dragScroll = false)
    {
        ImageButtonControl button = new ImageButtonControl(addSlicedSprite(parent, name, sprite, width, height));
        // The collider is added after the sprite has its size, so it covers the whole button.
        NGUITools.AddWidgetCollider(button.gameObject);
        // The button swaps between these two sprite names while pressed.
        button.button.uiButton.normalSprite = sprite;
        button.button.uiButton.pressedSprite = pressedSprite;
        if (text != null) {
            button.label = addLabel(button.gameObject, "label", style, localize ? Localization.Get(text) : text, pivot, 1);
            button.label.transform.localPosition = labelPosition;
        }
        if (dragScroll) {
            // Looks for the nearest UIScrollView in parent and its ancestors; with none found no
            // drag component is added.
            UIScrollView view = NGUITools.FindInParents<UIScrollView>(parent);
            if (view != null) NGUITools.AddMissingComponent<UIDragScrollView>(button.gameObject).scrollView = view;
        }
        return button;
    }

    // A button of a background with pressedSprite while held, and an icon over it at iconPosition.
    public static ImageButton2Control addImageButton2Sprite(GameObject parent, string name, string sprite, string pressedSprite, string icon, Vector3 iconPosition)
    {
        ImageButton2Control button = addImageButton2(parent, name, sprite, pressedSprite, UIWidget.Pivot.Center, icon);
        // sprite2 is the icon here.
        button.sprite2.transform.localPosition = iconPosition;
        return button;
    }

    // A button showing sprite (pressedSprite while held), with pressedSprite also as its hidden sprite2; flip mirrors both.
    public static ImageButton2Control addImageButton2Sprite(GameObject parent, string name, string sprite, string pressedSprite, UIWidget.Pivot pivot, bool flip = false)
    {
        ImageButton2Control button = addImageButton2(parent, name, sprite, pressedSprite, pivot, pressedSprite);
        // sprite2 starts disabled; nothing here turns it on.
        button.sprite2.enabled = false;
        if (flip) {
            button.sprite.flip = UISprite.Flip.Horizontally;
            button.sprite2.flip = UISprite.Flip.Horizontally;
        }
        return button;
    }

    // A check box: the box, a mark over it (sprite2) and a label beside it.
    public static ImageButton2Control addImageButton2Sprite(GameObject parent, string name, string sprite, string pressedSprite, UIWidget.Pivot pivot, string mark,
        Style style, string text, bool localize, UIWidget.Pivot labelPivot, Vector3 labelPosition, int width)
    {
        ImageButton2Control button = addImageButton2(parent, name, sprite, pressedSprite, pivot, mark);
        // The label draws one depth above the mark; a width above 0 makes it wrap.
        button.label = addLabel(button.gameObject, "label", style, localize ? Localization.Get(text) : text, labelPivot, width, 0, button.sprite2.depth + 1);
        button.label.transform.localPosition = labelPosition;
        return button;
    }

    private static ImageButton2Control addImageButton2(GameObject parent, string name, string sprite, string pressedSprite, UIWidget.Pivot pivot, string sprite2)
    {
        UISprite back = addSprite(parent, name, sprite, pivot, 1);
        // The front sprite is a child of the back and draws over it at depth 2.
        UISprite front = addSprite(back.gameObject, "sprite2", sprite2, UIWidget.Pivot.Center, 2);
        // Negating the back's pivot point moves the front to the back's centre, e.g. a 40 by 40
        // back with TopLeft pivot gives pivotPoint (-20, 20) and the front sits at (20, -20).
        front.transform.localPosition = -pivotPoint(pivot, back.width, back.height);
        NGUITools.AddWidgetCollider(back.gameObject);
        ImageButton2Control button = new ImageButton2Control(back, front);
        button.button.uiButton.normalSprite = sprite;
        button.button.uiButton.pressedSprite = pressedSprite;
        return button;
    }

    // A tab: activeSprite shows over sprite while the tab is on; turning one tab of a group (not 0) on turns the others off.
    public static TabControl addTab(GameObject parent, string name, int group, string text, bool localize, Style style, string sprite, string activeSprite, int width, int height, bool active)
    {
        TabControl tab = new TabControl();
        tab.sprite = addSlicedSprite(parent, name, sprite, width, height, UIWidget.Pivot.Center, 1);
        tab.gameObject = tab.sprite.gameObject;
        // UIToggle shows and hides this sprite as its value changes.
        tab.activeSprite = addSlicedSprite(tab.gameObject, "active", activeSprite, width, height, UIWidget.Pivot.Center, 2);
        if (text != null) {
            tab.label = addLabel(tab.gameObject, "label", style, localize ? Localization.Get(text) : text, UIWidget.Pivot.Center, 3);
        }
        NGUITools.AddWidgetCollider(tab.gameObject);
        tab.toggle = tab.gameObject.AddComponent<UIToggle>();
        tab.toggle.group = group;
        tab.toggle.activeSprite = tab.activeSprite;
        // Both startsActive and value are set so the initial state holds from creation.
        tab.toggle.startsActive = active;
        tab.toggle.value = active;
        return tab;
    }

    // An input below target (its top on target's bottom edge), offsets as in AnchorsUtils.unified.
    public static InputControl addInput(GameObject parent, Transform target, Vector4 offsets, int characterLimit, UIInput.InputType inputType,
        UIInput.KeyboardType keyboardType, UIInput.Validation validation, string defaultTextKey, Style style, Action<string> onSubmit)
    {
        return addInput(parent, target, offsets, new Vector4(0, 0, 0, 1), characterLimit, inputType, keyboardType, validation, defaultTextKey, style, onSubmit);
    }

    // An input anchored to target (left unplaced when null); onSubmit gets the typed text, and the input is then cleared.
    public static InputControl addInput(GameObject parent, Transform target, Vector4 offsets, Vector4 relative, int characterLimit, UIInput.InputType inputType,
        UIInput.KeyboardType keyboardType, UIInput.Validation validation, string defaultTextKey, Style style, Action<string> onSubmit = null)
    {
        InputControl control = new InputControl();
        // A 2 by 2 sliced line whose real size comes from the anchors.
        control.sprite = addSlicedSprite(parent, "input", "a1_line", 2, 2, UIWidget.Pivot.Center, 1);
        control.gameObject = control.sprite.gameObject;
        // With no target the input stays 2 by 2 at the parent's origin.
        if (target != null) AnchorsUtils.unified(control.sprite, target, offsets, relative);
        control.label = addLabel(control.gameObject, "label", style, string.Empty, UIWidget.Pivot.Center, 2);
        UIInput input = control.gameObject.AddComponent<UIInput>();
        input.label = control.label;
        input.characterLimit = characterLimit;
        input.inputType = inputType;
        input.keyboardType = keyboardType;
        input.validation = validation;
        // A null or empty key gives no placeholder text.
        input.defaultText = string.IsNullOrEmpty(defaultTextKey) ? string.Empty : Localization.Get(defaultTextKey);
        NGUITools.AddWidgetCollider(control.gameObject);
        if (onSubmit != null) {
            EventDelegate.Add(input.onSubmit, delegate {
                // The text is read before the field is cleared, and onSubmit gets that copy.
                string text = input.value;
                input.value = string.Empty;
                onSubmit(text);
            });
        }
        control.input = input;
        return control;
    }

    // A price: platinum for real money, then gold, silver and bronze for game money, each with its amount.
    // With all false, game money is shown only when there is no real money.
    public static GameObject addMoney(GameObject parent, Style style, int moneyReal, int moneyGame, int depth = 1, bool all = true)
    {
        GameObject go = addChild(parent, "money-item");
        int gold, silver, bronze;
        // Splits the game money into its gold, silver and bronze parts.
        FormatUtils.convertMoney(moneyGame, out gold, out silver, out bronze);
        float x = 0;
        // x carries the running width from one coin to the next.
        if (moneyReal > 0) x = addCoin(go, "a1_money-platinum", moneyReal, style, depth, x);
        if (moneyReal <= 0 || all) {
            if (gold > 0) x = addCoin(go, "a1_money-gold", gold, style, depth, x);
            if (silver > 0) x = addCoin(go, "a1_money-silver", silver, style, depth, x);
            // Bronze is also drawn when nothing was drawn before (x still 0), so a price of 0
            // shows "0" with a bronze coin rather than nothing.
            if (bronze > 0 || x == 0) addCoin(go, "a1_money-bronze", bronze, style, depth, x);
        }
        return go;
    }

    // An amount and its coin after it, from x; returns where the next one starts.
    private static float addCoin(GameObject parent, string spriteName, int amount, Style style, int depth, float x)
    {
        UILabel label = addLabel(parent, "label", style, amount.ToString(), UIWidget.Pivot.Left, depth);
        label.transform.localPosition = new Vector3(x, 0);
        // The label's width is read after its text is set, so it is the text's own width.
        x += label.width;
        UISprite coin = addSprite(parent, spriteName, spriteName, UIWidget.Pivot.Left, depth);
        coin.transform.localPosition = new Vector3(x, 0);
        // Example: label 30 wide, coin 20 wide and topLeft.x 10 move the next coin 55 to the
        // right.
        return x + coin.width + topLeft.x / 2;
    }

    public static ProgressBarControl addProgressBar(GameObject parent, string border, int width, int height, int depth, string fill,
        UIProgressBar.FillDirection direction, float value, Style style, string text)
    {
        ProgressBarControl control = new ProgressBarControl();
        control.background = addSlicedSprite(parent, "progressBar", border, width, height, UIWidget.Pivot.Center, depth);
        control.gameObject = control.background.gameObject;
        // The fill is as large as the border; the slider shrinks it along direction by value.
        control.foreground = addSlicedSprite(control.gameObject, "fill", fill, width, height, UIWidget.Pivot.Center, depth + 1);
        control.slider = control.gameObject.AddComponent<UISlider>();
        control.slider.backgroundWidget = control.background;
        control.slider.foregroundWidget = control.foreground;
        control.slider.fillDirection = direction;
        control.slider.value = value;
        // The text draws over both the border and the fill.
        control.label = addLabel(control.gameObject, "label", style, text, UIWidget.Pivot.Center, depth + 2);
        return control;
    }

    // A vertical list of one column, with a scroll bar on its right, inside target less offsets.
    public static ScrollView addScrollView(GameObject parent, Transform target, Vector4 offsets)
    {
        // Defaults: depth 1, one column growing downward, vertical scrolling and the bar on the
        // right.
        return addScrollView(parent, target, offsets, 1, 1, UITable.Direction.Down, UIScrollView.Movement.Vertical, "a1_scroll", "a1_scroll-handler",
            UIProgressBar.FillDirection.TopToBottom, UIAnchor.Side.Right);
    }

    // A list laid out by a UITable of the given columns.
    public static ScrollView addScrollView(GameObject parent, Transform target, Vector4 offsets, int depth, int columns, UITable.Direction direction,
        UIScrollView.Movement movement, string barSprite, string barHandleSprite, UIProgressBar.FillDirection barDirection, UIAnchor.Side barSide)
    {
        // Relative (1, 0, 0, 1) ties top, left, bottom and right to the target's own edges, so
        // offsets are added to those edges: positive moves up or right, and the frames' (-55, 15,
        // 15, -15) insets the list on every side.
        ScrollView view = createScrollView(parent, target, offsets, new Vector4(1, 0, 0, 1), depth, movement, barSprite, barHandleSprite, barDirection, barSide);
        view.table = addChild(view.panel.gameObject, "table").AddComponent<UITable>();
        view.table.columns = columns;
        view.table.direction = direction;
        Vector4 clip = view.panel.finalClipRegion;
        // Puts the table's origin at the clip region's top-left corner, e.g. clip (0, 0, 400, 300)
        // gives (-200, 150).
        view.table.transform.localPosition = new Vector3(clip.x - clip.z / 2, clip.y + clip.w / 2);
        return view;
    }

    // A list laid out by a UIGrid of cells of the given size, maxPerLine to a line (0: no limit).
    public static ScrollView addScrollView(GameObject parent, Transform target, Vector4 offsets, int depth, int cellWidth, int cellHeight, int maxPerLine,
        UIGrid.Arrangement arrangement, UIScrollView.Movement movement, string barSprite, string barHandleSprite, UIProgressBar.FillDirection barDirection, UIAnchor.Side barSide)
    {
        return addScrollView(parent, target, offsets, new Vector4(1, 0, 0, 1), depth, cellWidth, cellHeight, maxPerLine, arrangement, movement, barSprite, barHandleSprite, barDirection, barSide);
    }

    public static ScrollView addScrollView(GameObject parent, Transform target, Vector4 offsets, Vector4 relative, int depth, int cellWidth, int cellHeight, int maxPerLine,
        UIGrid.Arrangement arrangement, UIScrollView.Movement movement, string barSprite, string barHandleSprite, UIProgressBar.FillDirection barDirection, UIAnchor.Side barSide)
    {
        ScrollView view = createScrollView(parent, target, offsets, relative, depth, movement, barSprite, barHandleSprite, barDirection, barSide);
        view.grid = addChild(view.panel.gameObject, "grid").AddComponent<UIGrid>();
        view.grid.cellWidth = cellWidth;
        view.grid.cellHeight = cellHeight;
        view.grid.maxPerLine = maxPerLine;
        view.grid.arrangement = arrangement;
        Vector4 clip = view.panel.finalClipRegion;
        // The first cell is centred half a cell inside the clip's left edge for horizontal lists,
        // or its top edge otherwise, e.g. vertical clip (0, 0, 400, 300) with cellHeight 60 gives
        // (0, 120).
        view.grid.transform.localPosition = movement == UIScrollView.Movement.Horizontal
            ? new Vector3(clip.x - clip.z / 2 + cellWidth / 2, clip.y)
            : new Vector3(clip.x, clip.y + clip.w / 2 - cellHeight / 2);
        // Vertical lists with several cells per line, or a vertical arrangement, also start at the
        // left: clip width 400 and cellWidth 100 move x by -150; a single column of maxPerLine 1
        // stays centred.
        if (movement != UIScrollView.Movement.Horizontal && (maxPerLine != 1 || arrangement == UIGrid.Arrangement.Vertical)) {
            view.grid.transform.localPosition += new Vector3(cellWidth / 2 - clip.z / 2, 0);
        }
        return view;
    }

    private static ScrollView createScrollView(GameObject parent, Transform target, Vector4 offsets, Vector4 relative, int depth, UIScrollView.Movement movement,
        string barSprite, string barHandleSprite, UIProgressBar.FillDirection barDirection, UIAnchor.Side barSide)
    {
        ScrollView view = new ScrollView();
        view.panel = addPanel(parent, "scrollView", depth);
        view.panel.clipping = UIDrawCall.Clipping.SoftClip;
        // The callers read finalClipRegion right after this returns, so the clip region is also
        // worked out here directly from the same offsets.
        AnchorsUtils.unified(view.panel, target, offsets, relative);
        // The clip region, in target's space: its edges placed as the anchors say.
        UIWidget frame = target.GetComponent<UIWidget>();
        Vector2 size = frame != null ? frame.localSize : new Vector2(screenWidth, screenHeight);
        // The target's bottom-left corner in its own space; a Center pivot on 400 by 300 gives
        // (-200, -150). Without a widget the target is taken as screen-sized and centred.
        Vector2 origin = frame != null ? new Vector2(-frame.pivotOffset.x * size.x, -frame.pivotOffset.y * size.y) : -size / 2;
        // Example with offsets (-55, 15, 15, -15) on a centred 400 by 300 target: left -185, right
        // 185, bottom -135, top 95, so the clip becomes (0, -20, 370, 230).
        float left = origin.x + relative.y * size.x + offsets.y, right = origin.x + relative.w * size.x + offsets.w;
        float bottom = origin.y + relative.z * size.y + offsets.z, top = origin.y + relative.x * size.y + offsets.x;
        // The panel moves to the target's position so the clip numbers, worked out relative to the
        // target, apply from there.
        view.panel.transform.position = target.position;
        view.panel.baseClipRegion = new Vector4((left + right) / 2, (bottom + top) / 2, right - left, top - bottom);
        view.scrollView = view.panel.gameObject.AddComponent<UIScrollView>();
        view.scrollView.movement = movement;
        view.scrollView.contentPivot = UIWidget.Pivot.Top;
        if (barSprite != null) {
            // The bar is 8 design pixels wide.
            int w = ScaleUtils.scaledPosition(8);
            // The bar is added to parent, beside the clipped panel, so it is neither clipped nor
            // scrolled with the content.
            UISprite back = addSlicedSprite(parent, "scrollBar", barSprite, w, 2, UIWidget.Pivot.Center, depth + 1);
            bool onLeft = barSide == UIAnchor.Side.Left;
            // The bar is a strip of width w just outside the list's side, with the same top and
            // bottom; on the left with offsets.y 15 and w 8 it spans 7 to 15 from the target's
            // left edge.
            AnchorsUtils.unified(back, target, new Vector4(offsets.x, onLeft ? offsets.y - w : offsets.w, offsets.z, onLeft ? offsets.y : offsets.w + w),
                new Vector4(relative.x, onLeft ? relative.y : relative.w, relative.z, onLeft ? relative.y : relative.w));
            view.scrollBar = back.gameObject.AddComponent<UIScrollBar>();
            view.scrollBar.backgroundWidget = back;
            view.scrollBar.foregroundWidget = addSlicedSprite(back.gameObject, "handle", barHandleSprite, w, 2, UIWidget.Pivot.Center, depth + 2);
            view.scrollBar.fillDirection = barDirection;
            // The bar is hooked to the axis the view scrolls along.
            if (movement == UIScrollView.Movement.Horizontal) {
                view.scrollView.horizontalScrollBar = view.scrollBar;
            } else {
                view.scrollView.verticalScrollBar = view.scrollBar;
            }
        }
        return view;
    }

    // With playNow the sound plays at once; otherwise it plays whenever go is clicked.
    public static void addSound(GameObject go, string clipName, bool playNow = false)
    {
        if (playNow) {
            Audio.play(clipName);
        } else {
            // Each call adds another handler, so two calls on one object play the clip twice per
            // click.
            UIEventListener.Get(go).onClick += delegate { Audio.play(clipName); };
        }
    }
}
