using UnityEngine;

/// <summary>
/// Makes sprite buttons and wraps their UIButton so click handlers can be added to them.
/// </summary>
public static class ButtonBuilder
{
    public class Button
    {
        public GameObject target;
        public UIButton uiButton;

        public Button(GameObject target)
        {
            this.target = target;
            uiButton = NGUITools.AddMissingComponent<UIButton>(target);
            uiButton.tweenTarget = target;
        }

        public void addClickEvent(EventDelegate.Callback callback)
        {
            EventDelegate.Add(uiButton.onClick, callback);
        }

        // The same click, with the button growing a little while it is pressed.
        public void addScaleEvent(EventDelegate.Callback callback)
        {
            NGUITools.AddMissingComponent<UIButtonScale>(target).tweenTarget = target.transform;
            addClickEvent(callback);
        }
    }

    // A sprite button named after its sprite; pressedSprite shows while it is held, and scale makes it grow when pressed.
    public static Button setSimpleButtonParams(GameObject parent, string sprite, string pressedSprite, Vector3 position, EventDelegate.Callback callback, int depth, UIWidget.Pivot pivot, bool scale)
    {
        UISprite s = ScreenUtils.addSprite(parent, sprite, sprite, pivot, depth);
        s.transform.localPosition = position;
        NGUITools.AddWidgetCollider(s.gameObject);
        Button button = new Button(s.gameObject);
        button.uiButton.normalSprite = sprite;
        button.uiButton.pressedSprite = pressedSprite;
        if (scale) {
            button.addScaleEvent(callback);
        } else {
            button.addClickEvent(callback);
        }
        return button;
    }
}
