/*
 * Plain pair of an integer color value and label text.
 */
using System;

public class ColoredLabel
{
	public int color;
	public String text;
}
