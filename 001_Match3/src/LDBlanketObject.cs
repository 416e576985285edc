/*
 * Edits the count of one blanket color in the level parameters held by LDMain. Init binds the
 * input field and icon to a color and shows the stored count, and SetCount, added as the field's
 * end-edit listener, checks the typed text and writes it back. Init must run before any edit,
 * because SetCount reads main and color.
 */
using System.Collections.Generic;
using Match3;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LDBlanketObject : MonoBehaviour
{
    [SerializeField] private TMP_InputField input;

    [SerializeField] private Image blanketIcon;

    [SerializeField] private List<Sprite> spritesByColor;

    private LDMain main;
    private ChipColor color;

    public void Init(LDMain main, ChipColor color)
    {
        this.main = main;
        this.color = color;
        input.onEndEdit.AddListener(SetCount);
        input.text = main.levelParameters.blanketsData[color].count.ToString();
        blanketIcon.sprite = spritesByColor[(int)color];
    }

    public void SetCount(string val)
    {
        int count;
        if (int.TryParse(val, out count))
        {
            if (count < 1)
            {
                count = 1;
            }
        }
        else
        {
            // Text that does not parse, including an empty field, falls back to 10; parsed values
            // below 1 become 1, so "0" or "-3" store 1.
            count = 10;
        }

        main.levelParameters.blanketsData[color].count = count;
        input.text = count.ToString();
    }
}
