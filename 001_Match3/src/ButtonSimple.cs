using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A button of the older screens: its image, and the one action a click runs.</summary>
public class ButtonSimple : MonoBehaviour
{
    public Button button;
    public Image image;

    private Action _callback;

    protected virtual void Awake()
    {
        if (button == null)
            button = GetComponent<Button>();
        if (image == null)
            image = GetComponent<Image>();
        if (button != null)
            button.onClick.AddListener(OnClick);
    }

    public void SetCallback(Action callback)
    {
        _callback = callback;
    }

    private void OnClick()
    {
        _callback?.Invoke();
    }
}
