using System;
using UnityEngine.UI;
using Utils;

/// <summary>A <see cref="ButtonText"/> with an icon beside the caption (a price: its sum and the item's icon).</summary>
public class ButtonIconText : ButtonText
{
    public Image icon;

    public void Initialize(string caption, string iconName, Action callback)
    {
        if (icon != null)
            icon.sprite = ResourcesHelper.LoadIcon(iconName);
        Initialize(caption, callback);
    }
}
