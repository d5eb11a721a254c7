/*
 * A lazily created singleton, not a MonoBehaviour, that gathers the CustomFont components on the
 * ScreenManager object and loads each into the field matching its fontName. The fields stay null
 * until setFonts has run.
 */
using UnityEngine;

public class FontManager
{
	
	/**
	 * forms fonts
	 *
	 */
	
	public CustomFont a_AlternaRg;
	public CustomFont altS;
	public CustomFont LehmannC;
	public CustomFont ChaparralPro_Bold;
	
	private static FontManager _instance;
	public static FontManager Instance {
		get {
			if (_instance == null) {
				_instance = new FontManager ();
			}
			return _instance;
		}
	}
	
	public void setFonts ()
	{
		CustomFont[] fonts = ScreenManager.Instance.GetComponents<CustomFont> ();
		foreach (CustomFont font in fonts) {
			switch (font.fontName) {
			case FontName.LehmannC:
				LehmannC = font;
				LehmannC.init ();
				break;
			case FontName.ChaparralPro_Bold:
				ChaparralPro_Bold = font;
				ChaparralPro_Bold.init ();
				break;
			// One ALT_S component fills both altS and a_AlternaRg, so init runs twice on the same
			// component.
			case FontName.ALT_S:
				altS = font;
				altS.init ();
				a_AlternaRg = font;
				a_AlternaRg.init ();
				break;
			}
		}
	}
	
}
