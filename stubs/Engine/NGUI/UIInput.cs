// Stands in for NGUI UIInput: holds the typed value (shown on its label) and runs onChange and onSubmit.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public enum InputType { Standard, AutoCorrect, Password }
    public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
    public enum Validation { None, Integer, Float, Alphanumeric, Username, Name }

    public static UIInput current;

    public UILabel label;
    public InputType inputType = InputType.Standard;
    public KeyboardType keyboardType = KeyboardType.Default;
    public Validation validation = Validation.None;
    public int characterLimit;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string mDefaultText = "";
    string mValue = "";

    public string defaultText { get => mDefaultText; set { mDefaultText = value ?? ""; UpdateLabel(); } }

    public string value
    {
        get => mValue;
        set
        {
            string v = Validate(value ?? "");
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (v == mValue) { UpdateLabel(); return; }
            mValue = v;
            UpdateLabel();
            Run(onChange);
        }
    }

    // What the player program calls after typing: the value is submitted as Enter would.
    public void Submit()
    {
        Run(onSubmit);
    }

    void Run(List<EventDelegate> list)
    {
        UIInput prev = current;
        current = this;
        try { EventDelegate.Execute(list); }
        finally { current = prev; }
    }

    void UpdateLabel()
    {
        if (label == null) return;
        if (mValue.Length == 0) label.text = mDefaultText;
        else label.text = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
    }

    // Keeps only the characters the validation allows (numbers for Integer and Float).
    string Validate(string text)
    {
        // Alphanumeric, Username and Name pass through unfiltered here, whereas NGUI's UIInput
        // filters them (letters and digits only, lower-casing or capitalising).
        if (validation != Validation.Integer && validation != Validation.Float) return text;
        StringBuilder sb = new StringBuilder();
        foreach (char c in text)
            if (char.IsDigit(c) || (c == '-' && sb.Length == 0) || (c == '.' && validation == Validation.Float && !sb.ToString().Contains('.')))
                sb.Append(c);
        return sb.ToString();
    }
}
