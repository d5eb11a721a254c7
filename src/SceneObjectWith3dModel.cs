/*
 * Adds to SceneObject a model that is destroyed along with the component, plus helpers that lock
 * the screen and show a wait panel and then undo both.
 */
using System;

using UnityEngine;

//для различных await screnne
public class SceneObjectWith3dModel : SceneObject
{
    protected GameObject model;

    protected static void showWait()
    {
        //инициализация waitpanel
        ScreenParent.screenLock(ScreenManager.Instance);
        var style = ScreenUtils.getStyle();
        WaitPanel.create(ScreenManager.Instance._panelMsgBox.gameObject, style);
    }

    protected static void hideWait()
    {
        WaitPanel.destroy();
        ScreenParent.screenUnlock();
    }

    protected void OnDestroy()
    {
        if (model != null)
        {
            Destroy(model);
        }
    }
}
