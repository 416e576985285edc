/*
 * Ties a goal toggle to the overridable SetGoal handler and holds the level task being edited.
 * InitWithTask stores the task and shows the panel, and Close turns the toggle off, which raises
 * SetGoal(false) if it was on, then hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LDBaseGoalPanel : LDBasePanel
{
    [SerializeField]
    private Toggle goalToggle;
    public LevelTaskDataJson task;

    public override void Init(LDMain main)
    {
        base.Init(main);

        goalToggle.onValueChanged.AddListener(SetGoal);
    }

    public virtual void SetGoal(bool enabled)
    {

    }

    public virtual void Close()
    {
        goalToggle.isOn = false;
        this.gameObject.SetActive(false);
    }

    public virtual void InitWithTask(LevelTaskDataJson task)
    {
        this.task = task;
        this.gameObject.SetActive(true);
    }
}
