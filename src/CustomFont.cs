/*
 * Loads the first Font asset under Resources Fonts/fontName into font when init runs.
 */
using UnityEngine;

public class CustomFont : MonoBehaviour
{
	public FontName fontName;
	public Font font;
	
	private static readonly string path = "Fonts/";
	
	public void init ()
	{
		Font ft = (Font) Resources.LoadAll(path + fontName, typeof(Font)) [0];
		font = ft;
	}
}
