/*
 * A screen size profile with two fixed sizes: G480 is 480x320 with index 0, and G800 is 800x480
 * with index 1. Sizes built with the public constructor keep index -1. Every comparison operator
 * needs both width and height to agree, so 800x320 against 480x480 is neither greater nor smaller.
 */
using System;
using System.Text;
using StringBuilder = System.Text.StringBuilder;

[Serializable()]
public class GSize {

	public static readonly GSize G480 = new GSize(0, 480, 320);
	public static readonly GSize G800 = new GSize(1, 800, 480);

	
	public int index = -1;

	private int width;
	
	private int height;

	public GSize (int w, int h) {
		width = w;
		height = h;
	}
	
	private GSize(int index, int w, int h) {
		this.index = index;
		width = w;
		height = h;
	}

	/// <summary>
	/// Because &amp;&amp; binds tighter than ||, a name passes if it mentions neither fixed width,
	/// or if it contains this size's own width. So "btn800.png" passes for G800 but not for G480,
	/// and "btn.png" passes for both.
	/// </summary>
	public bool acceptResource(string name) {
		return !name.Contains(G480.width.ToString()) && !name.Contains(G800.width.ToString()) || name.Contains(width.ToString());
	}

	public int getWidht() {
		return width;
	}

	public int getHeight() {
		return height;
	}

	public override string ToString() {
		return string.Format("[GSize: index={0}, width={1}, height={2}]", index, width, height);
	}
	
	public static bool operator > (GSize val, GSize val1) {
		if (val.width > val1.width && val.height > val1.height) {
			return true;
		} else {
			return false;
		}
	}
	
	public static bool operator < (GSize val, GSize val1) {
		if (val.width < val1.width && val.height < val1.height) {
			return true;
		} else {
			return false;
		}
	}
	
	public static bool operator >= (GSize val, GSize val1) {
		if (val.width >= val1.width && val.height >= val1.height) {
			return true;
		} else {
			return false;
		}
	}
	
	public static bool operator <= (GSize val, GSize val1) {
		if (val.width <= val1.width && val.height <= val1.height) {
			return true;
		} else {
			return false;
		}
	}
}
