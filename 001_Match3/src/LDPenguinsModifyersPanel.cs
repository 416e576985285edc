/*
 * Edits the level's ingredientsOnTurnsPercents list as space-separated integers in a single text
 * field. Open sorts the stored list and shows it joined by single spaces, or an empty field when
 * the list is null. Every text change rebuilds the list from scratch and sorts it.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using TMPro;
using UnityEngine;

public class LDPenguinsModifyersPanel : LDBaseLeveledModifyersPanel
{
    [SerializeField]
    public TMP_InputField input;

    public override void Init(LDMain main)
    {
        base.Init(main);

        input.onValueChanged.AddListener(InputChanged);
    }


    public override void Open(object param)
    {
        this.gameObject.SetActive(true);
        if (main.levelParameters.ingredientsOnTurnsPercents != null)
        {  
            main.levelParameters.ingredientsOnTurnsPercents.Sort();
            input.text = string.Join(" ", main.levelParameters.ingredientsOnTurnsPercents.Select(a => a.ToString()));
        }
        else
        {
            input.text = "";
        }
    }

    private void InputChanged(string str)
    {
        main.levelParameters.ingredientsOnTurnsPercents = new List<int>();
        // RemoveEmptyEntries skips repeated spaces, so "30  10 20" yields 30, 10 and 20, which the
        // next line sorts to 10, 20, 30.
        str.Split(new string[] { " " }, StringSplitOptions.RemoveEmptyEntries).Do(a => main.levelParameters.ingredientsOnTurnsPercents.Add(int.Parse(a)));
        main.levelParameters.ingredientsOnTurnsPercents.Sort();
    }
}
