/*
 * A message counter badge: an icon sprite with a centred count label anchored on it, hidden
 * whenever the count is not positive. The two constructors differ only in that the second places
 * the icon at a given position.
 */
using UnityEngine;

public class NumMessagesItem {

	private int maxCount;
	private GameObject go;
	private UILabel label;

	public NumMessagesItem(GameObject parent, Style textStyle, GSize gsize, int maxCount, int count) {
		this.maxCount = maxCount;
		go = ScreenUtils.addSprite(parent, "item", "a1_message-icon", UIWidget.Pivot.Left, 2).gameObject;
		label = ScreenUtils.addLabel(parent, "count", textStyle, null, UIWidget.Pivot.Center, 3);
		// GSize does not override ==, so this compares references. Only the G480 object itself
		// gets the smaller offset; another GSize of 480x320 takes the other branch.
		if (gsize == GSize.G480) {
			ScreenUtils.addAnchor(label.gameObject, go, new Vector2(0, 0.01f), UIAnchor.Side.Center);
		} else {
			ScreenUtils.addAnchor(label.gameObject, go, new Vector2(0, 0.1f), UIAnchor.Side.Center);
		}
		setCount(count);
	}

	public NumMessagesItem(GameObject parent, Style textStyle, GSize gsize, int maxCount, int count, Vector3 pos) {
		this.maxCount = maxCount;
		go = ScreenUtils.addSprite(parent, "item", "a1_message-icon", UIWidget.Pivot.Left, 2).gameObject;
		go.transform.localPosition = pos;
		label = ScreenUtils.addLabel(parent, "count", textStyle, null, UIWidget.Pivot.Center, 3);
		if (gsize == GSize.G480) {
			ScreenUtils.addAnchor(label.gameObject, go, new Vector2(0, 0.01f), UIAnchor.Side.Center);
		} else {
			ScreenUtils.addAnchor(label.gameObject, go, new Vector2(0, 0.1f), UIAnchor.Side.Center);
		}
		setCount(count);
	}

	/// <summary>
	/// A count above maxCount shows as "maxCount+", so a max of 99 with 150 gives "99+". Zero or a
	/// negative count hides both the icon and the label.
	/// </summary>
	public  void setCount(int count) {
		if (count > maxCount) {
			label.text = maxCount + "+";
		} else {
			label.text = "" + count;
		}
		bool visible = count > 0;
		NGUITools.SetActive(go, visible);
		NGUITools.SetActive(label.gameObject, visible);
	}
}
