/*
 * Builds a two-column grid of country buttons from a table filled by setCountries. Clicking one
 * calls ScreenBankSMS.show with that country's id. setCountries must run before show, because
 * create loops over countryTable. Incoming keys are strings, and they are parsed into int ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ScreenBankSMSChooseCountry : ScreenParent
{
    private Dictionary<int, string> countryTable;
    private Style buttonStyle;

    private static readonly ScreenBankSMSChooseCountry _instance = new ScreenBankSMSChooseCountry();

    public static ScreenBankSMSChooseCountry Instance
    {
        get { return ScreenBankSMSChooseCountry._instance; }
    }

    public override void show(ScreenManager _sm)
    {
        screenName = Localization.Get("Bank");
        
        base.show(_sm);
        
        if (_sm.gSize == GSize.G480)
        {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 16, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        else
        {
            buttonStyle = StyleFactory.valueOf(FontManager.Instance.a_AlternaRg.font, 26, "F2CE3D", UILabel.Effect.Outline, Color.black, Vector2.one);
        }
        
        create(_sm);
    }

    private void create(ScreenManager _sm)
    {
        UIPanel _panel = _sm._panel;
        GSize gSize = _sm.gSize;
        UIPanel panel = ScreenUtils.addPanel(_panel.gameObject, "panel", -1);
        panelScreen = panel;

        int buttonWidth;
        int buttonHeight;
        int paddingSize;
        
        if (gSize == GSize.G480)
        {
            buttonWidth = ScaleUtils.scaledPosition(214);
            buttonHeight = ScaleUtils.scaledPosition(43);
            paddingSize = ScaleUtils.scaledPosition(9);
        }
        else
        {
            buttonWidth = ScaleUtils.scaledPosition(319);
            buttonHeight = ScaleUtils.scaledPosition(64);
            paddingSize = ScaleUtils.scaledPosition(15);
        }

        // Centers the two columns around x = 0. With unscaled G480 values, basePosX = -(214 + 9) /
        // 2 = -111 after integer division, and the right column is at -111 + 223 = 112. The top
        // row is at y = 43 + 9 / 2 = 47.
        int basePosX = -(buttonWidth + paddingSize) / 2;
        int basePosY = buttonHeight + paddingSize / 2;

        int index = 0;
        // Button order follows Dictionary enumeration order, which .NET does not promise to match
        // insertion order.
        foreach (var row in countryTable)
        {
            int x = basePosX  + (buttonWidth + paddingSize) * (index % 2);
            int y = basePosY - (buttonHeight + paddingSize) * (index / 2);
            index++;
            ImageButtonControl button = addButton(panel.gameObject, x, y, buttonWidth, buttonHeight, row.Value);
            // Each click handler captures its own copy of the key, so every button opens its own
            // country.
            int localCountryId = row.Key;
            button.button.addClickEvent(() => ScreenBankSMS.show(localCountryId));
        }
    }

    private ImageButtonControl addButton(GameObject parent, int x, int y, int w, int h, string text)
    {
        ImageButtonControl butt = ScreenUtils.addImageSlicedButton(parent, "item", "a1_button-2", "a1_button-2-selected", w, h,
                                                                   buttonStyle, text);
        // The button is placed relative to center at (x, y) with z = -1.
        ScreenUtils.setPosition(butt.gameObject, UIWidget.Pivot.Center, new Vector3(x, y, -1));
        return butt;
    }

    public void setCountries(Dictionary<string, string> countries)
    {
        countryTable = new Dictionary<int, string>(countries.Count);

        foreach (var row in countries)
        {
            // int.Parse throws FormatException on a non-numeric key. Add throws ArgumentException
            // if two keys parse to the same number, such as "7" and "07".
            countryTable.Add(int.Parse(row.Key), row.Value);
        }
    }
}
