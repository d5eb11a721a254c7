using UnityEngine;

/// <summary>
/// A button of two sprites made by ScreenUtils: the background (sprite) and the one drawn over it
/// (sprite2: an icon, a check mark or the selected image), with an optional label.
/// </summary>
public class ImageButton2Control
{
    public GameObject gameObject;
    public UISprite sprite;
    public UISprite sprite2;
    public UILabel label;
    public ButtonBuilder.Button button;

    public ImageButton2Control(UISprite sprite, UISprite sprite2)
    {
        this.sprite = sprite;
        this.sprite2 = sprite2;
        gameObject = sprite.gameObject;
        button = new ButtonBuilder.Button(gameObject);
    }

    public BoxCollider collider
    {
        get { return gameObject.GetComponent<BoxCollider>(); }
    }
}
