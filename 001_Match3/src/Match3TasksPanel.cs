/*
 * Lays out task panels in sorted task order: Initialize hides every panel, then activates and
 * binds one per task, so there must be at least as many panels as tasks. FixedUpdate caches the
 * icon positions of the first two panels, and GetTaskIconPosition serves them. Progress updates
 * fan out to all panels, which filter by task, and then notify the grid-stable managers.
 */
using UnityEngine;
using System.Collections.Generic;
using Weldavo.Core.Extensions;

public class Match3TasksPanel : MonoBehaviour
{
    [SerializeField] private List<Match3TaskPanel> tasks;

    private Vector2 task1Pos;
    private Vector2 task2Pos;
    
    public void Initialize()
    {
        tasks.Do(a => a.SetActive(false));

        var Tasks = Match3.M3Core.Instance.LevelTasksProgress.GetSortedTasks().ToList();
        for (var i = 0; i < Tasks.Count; i++)
        {
            var task = Tasks[i];
            tasks[i].SetActive(true);
            tasks[i].Initialize(task);
        }
    }

    bool taskPositionsInited = false;

    private void InitPositions()
    {
        task1Pos = tasks[0].GetTaskIconPos();
        task2Pos = tasks[1].GetTaskIconPos();
    }

    private void FixedUpdate()
    {
        if (!taskPositionsInited)
        {
            InitPositions();
        }
    }
    
    public void UpdateTaskProgress(Match3.LevelTaskProgressBase task, bool playAnim)
    {
        tasks.Do(a => a.UpdateTaskProgress(task, playAnim));
        Match3.M3Core.Instance.OnGridStableManagers.OnTaskAmountChanged();
    }

    public Vector2 GetTaskIconPosition(Match3.LevelTaskProgressBase task)
    {
        // Index 0 gives the first position; any other index, including -1 when no panel holds the
        // task, gives the second.
        if (tasks.FindIndex(a => a.IsLinkedWithTask(task)) == 0)
        {
            return task1Pos;
        }
        else
        {
            return task2Pos;
        }
    }

    public void UpdateAllTasksProgress()
    {
        tasks.Do(a =>
        {
            if (a.gameObject.activeSelf)
            {
                a.UpdateTaskProgressForced();
            }
        });
        Match3.M3Core.Instance.OnGridStableManagers.OnTaskAmountChanged();
    }
}
