using System;
using UnityEngine.UI;

/// <summary>A <see cref="ButtonSimple"/> with a caption.</summary>
public class ButtonText : ButtonSimple
{
    public Text text;

    public void Initialize(string caption, Action callback)
    {
        if (text != null)
            text.text = caption;
        SetCallback(callback);
    }
}
