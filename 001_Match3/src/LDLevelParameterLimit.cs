/*
 * Edits a min/max pair through two input fields and reports committed values through two
 * callbacks. Each field remembers its text when selected and restores it if the edited text is not
 * an integer. A committed value that crosses the other bound moves that bound to the same value,
 * so min never ends above max.
 */
using System;
using TMPro;
using UnityEngine;

public class LDLevelParameterLimit : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField minValue;

    [SerializeField]
    private TMP_InputField maxValue;

    private Action<int> onMinChanged;
    private Action<int> onMaxChanged;

    private string prevMin;
    private string prevMax;

    /// <summary>
    /// The first argument is the max callback and the second is the min callback.
    /// </summary>
    public void Init(Action<int> onMaxChanged, Action<int> onMinChanged)
    {
        this.onMinChanged = onMinChanged;
        this.onMaxChanged = onMaxChanged;

        minValue.onSelect.AddListener(OnMinSelect);
        maxValue.onSelect.AddListener(OnMaxSelect);

        minValue.onEndEdit.AddListener(OnMinValueChanged);
        maxValue.onEndEdit.AddListener(OnMaxValueChanged);
    }

    public void InitParams(int min, int max)
    {
        minValue.text = min.ToString();
        maxValue.text = max.ToString();
    }

    public void OnMinValueChanged(string value)
    {
        int intValue;
        if (!int.TryParse(value, out intValue))
        {
            minValue.text = prevMin;
            return;
        }

        // Example: with max at 5, entering 8 as min sets the max text to 8 and reports 8 to the
        // max callback, then 8 to the min callback.
        if (int.Parse(maxValue.text) < intValue)
        {
            maxValue.text = minValue.text;
            onMaxChanged.CallSafe(intValue);
        }

        onMinChanged.CallSafe(intValue);
    }

    public void OnMaxValueChanged(string value)
    {
        int intValue;
        if (!int.TryParse(value, out intValue))
        {
            maxValue.text = prevMax;
            return;
        }

        if (int.Parse(minValue.text) > intValue)
        {
            minValue.text = maxValue.text;
            onMinChanged.CallSafe(intValue);
        }

        onMaxChanged.CallSafe(intValue);
    }

    public void OnMaxSelect(string value)
    {
        prevMax = value;
    }

    public void OnMinSelect(string value)
    {
        prevMin = value;
    }
}
