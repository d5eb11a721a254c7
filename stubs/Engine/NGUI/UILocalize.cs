// Stands in for NGUI UILocalize: shows the localized text of its key on the label of its object.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
    string mKey;
    bool mStarted;

    public string key { get => mKey; set { mKey = value; if (mStarted) OnLocalize(); } }

    void Start()
    {
        mStarted = true;
        OnLocalize();
    }

    void OnLocalize()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null && !string.IsNullOrEmpty(mKey)) label.text = Localization.Get(mKey);
    }
}
