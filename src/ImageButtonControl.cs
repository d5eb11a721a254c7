using UnityEngine;

/// <summary>
/// A button made by ScreenUtils: its object, background sprite, optional label and the button.
/// </summary>
public class ImageButtonControl
{
    public GameObject gameObject;
    public UISprite uisprite;
    public UILabel label;
    public ButtonBuilder.Button button;

    public ImageButtonControl(UISprite uisprite)
    {
        this.uisprite = uisprite;
        gameObject = uisprite.gameObject;
        button = new ButtonBuilder.Button(gameObject);
    }

    public Transform transform
    {
        get { return gameObject.transform; }
    }

    public Collider collider
    {
        get { return gameObject.GetComponent<Collider>(); }
    }

    // Greys the button with the given colour and alpha and stops it taking clicks.
    public void disableFull(Color color, float alpha)
    {
        button.uiButton.isEnabled = false;
        color.a = alpha;
        uisprite.color = color;
        if (label != null) label.alpha = alpha;
        if (collider != null) collider.enabled = false;
    }

    // Enables the button again with onClick as its only click handler.
    public void enableFull(EventDelegate.Callback onClick)
    {
        button.uiButton.onClick.Clear();
        button.addClickEvent(onClick);
        enableFull();
    }

    public void enableFull()
    {
        if (collider != null) collider.enabled = true;
        button.uiButton.isEnabled = true;
        uisprite.color = Color.white;
        if (label != null) label.alpha = 1f;
    }
}
