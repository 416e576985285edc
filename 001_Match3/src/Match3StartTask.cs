/*
 * Logs "obsolete", then shows the icon and text description of task 0 and toggles the easy or hard
 * level marker; the level must have at least one task, because GetTask(0) is read twice.
 */
using UnityEngine;
using UnityEngine.UI;

public class Match3StartTask : UiBase
{
    [SerializeField] private GameObject _levelEasy;
    [SerializeField] private GameObject _levelHard;
    [SerializeField] private Match3ContainerIconByTaskType _iconByTaskType;
    [SerializeField] private Text _text;
    
    public void Initialize()
    {
        Debug.Log("obsolete");
        
        var taskType = Match3.M3Core.Instance.LevelTasksProgress.GetTask(0).GetTaskIconType();
        var isHardLevel = Match3.M3Core.Instance.LevelStructure.IsHardLevel();
        
        _iconByTaskType.SetIcon(taskType);
        _text.text = Match3.M3Core.Instance.LevelTasksProgress.GetTask(0).GetTaskTextDescription();

        _levelEasy.gameObject.SetActive(!isHardLevel);
        _levelHard.gameObject.SetActive(isHardLevel);
    }
}
