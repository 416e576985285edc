// Stand-in for Mobile Native Popups (MNPopup): a native OS dialog. There is no device here: showing one prints its
// title, message and buttons, and no button is ever pressed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class MNPopup
{
    private readonly string _title;
    private readonly string _message;
    private readonly List<KeyValuePair<string, Action>> _actions = new List<KeyValuePair<string, Action>>();
    private Action _onDismiss;

    public MNPopup(string title, string message)
    {
        _title = title;
        _message = message;
    }

    public void AddAction(string title, Action action) => _actions.Add(new KeyValuePair<string, Action>(title, action));

    public void AddDismissListener(Action listener) => _onDismiss += listener;

    public void Show()
    {
        Debug.Log($"MNPopup: {_title}: {_message} [{string.Join(", ", _actions.ConvertAll(a => a.Key))}]");
    }
}
