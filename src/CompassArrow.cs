using UnityEngine;

/// <summary>
/// Compass arrow put on a widget the current quest points at. The arrow is a child named "compas"
/// of the parent, drawn over the target.
/// </summary>
public class CompassArrow {
	private const string NAME = "compas";

	public static readonly CompassArrow SHOP_ITEM = new CompassArrow("a1_compass-arrow", UIWidget.Pivot.Bottom);

	private string spriteName;
	private UIWidget.Pivot pivot;

	public CompassArrow(string spriteName, UIWidget.Pivot pivot) {
		this.spriteName = spriteName;
		this.pivot = pivot;
	}

	public void point(GameObject parent, GameObject target) {
		UIWidget widget = target.GetComponent<UIWidget>();
		UISprite arrow = ScreenUtils.addSprite(parent, NAME, spriteName, pivot, widget != null ? widget.depth + 1 : 5);
		Vector3 pos = target == parent ? Vector3.zero : target.transform.localPosition;
		if (widget != null) {
			pos.y += widget.height / 2;
		}
		arrow.transform.localPosition = pos;
	}
}
