/*
 * Shows the icon for one task type: each serialized entry whose type matches is activated and
 * every other entry is deactivated, so duplicate entries of a type all show.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Match3ContainerIconByTaskType: MonoBehaviour
{
    [SerializeField] private List<TaskIcon> _iconByType;

    public void SetIcon(TaskIconType type)
    {
        foreach (TaskIcon task in _iconByType)
        {
            if (task.Type != type)
            {
                task.Icon.SetActive(false);
            }
            else
            {
                task.Icon.SetActive(true);
            }
        }
    }
}
