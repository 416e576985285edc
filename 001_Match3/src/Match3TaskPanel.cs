/*
 * Shows one level task: it keeps only the icon for the task's type and displays either its
 * progress string or a completed state. On animated updates it plays a fly animation plus a
 * highlight effect placed over the icon. Initialize binds the panel to one task and reads both
 * cameras from the main UI, so those must already be assigned; progress updates for other tasks
 * are ignored.
 */
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Match3TaskPanel: MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _count;
    [SerializeField] private List<TaskIcon> _iconByType;
    
    private Match3.LevelTaskProgressBase _task;
    
    [SerializeField] private GameObject _completeState;

    [SerializeField] private new Animation animation;

    private Match3.ReusableFxBase highlightEffect;

    private Camera uiCamera;
    private Camera effectCamera;

    public void Initialize(Match3.LevelTaskProgressBase task)
    {
        _task = task;

        TaskIconType type = _task.GetTaskIconType();
        // At least one entry must match the type, because GetTaskIconPos dereferences the first
        // entry left in the list.
        DestroyAllButOne(type);
        
        UpdateTaskProgress(_task, false);

        uiCamera = Match3.M3Core.Instance._mainUi.camera;
        effectCamera = Match3.M3Core.Instance._mainUi.effectsCamera;

        GameObject newEffectInstance =
            Match3.M3Core.Instance.ResourceManager.GetInstanceFromCache(
                "Prefabs/UI/Match3MainElements/PREF_FX_HighlightTask");
        highlightEffect = newEffectInstance.GetComponent<Match3.ReusableFxBase>();
        highlightEffect.transform.parent = effectCamera.transform;
        newEffectInstance.SetActive(false);
        
        HandleHighlightPos();
    }

    private void DestroyAllButOne(TaskIconType icon)
    {
        // Walks backwards so RemoveAt does not shift entries not yet visited.
        for (var i = _iconByType.Count - 1; i >= 0; i--)
        {
            var task = _iconByType[i];
            if (task.Type != icon)
            {
                _iconByType.RemoveAt(i);
                Destroy(task.Icon);
            }
            else
            {
                task.Icon.SetActive(true);
            }
        }
    }

    public void UpdateTaskProgress(Match3.LevelTaskProgressBase changedTask, bool playAnim)
    {
        // Reference comparison: every panel receives each update and reacts only to its own task.
        if (changedTask == _task)
            LocalUpdateTaskProgress(changedTask, playAnim);
    }

    private void LocalUpdateTaskProgress(Match3.LevelTaskProgressBase changedTask, bool playAnim)
    {
        SetCompleteState(changedTask.IsComplete());
        _count.text = changedTask.TaskProgressString(false);
        if (playAnim)
        {
            PlayAnim();
        }
    }

    private void SetCompleteState(bool state)
    {
        _count.gameObject.SetActive(!state);
        _completeState.SetActive(state);
    }

    public Vector2 GetTaskIconPos()
    {
        return _iconByType.FirstOrDefault().Icon.transform.position;
    }

    public bool IsLinkedWithTask(Match3.LevelTaskProgressBase task)
    {
        return _task == task;
    }

    public void UpdateTaskProgressForced()
    {
        LocalUpdateTaskProgress(_task, false);
    }

    private void HandleHighlightPos()
    {
        Vector3 victoryEffectPos = GetTaskIconPos();
        Vector3 victoryEffectPosOnScreenUsingUICamera = RectTransformUtility.WorldToScreenPoint(uiCamera, victoryEffectPos);
        victoryEffectPosOnScreenUsingUICamera.z = 10f;
        Vector3 posInEffectCamera = effectCamera.ScreenToWorldPoint(victoryEffectPosOnScreenUsingUICamera);
        highlightEffect.transform.position = posInEffectCamera;
    }

    private void PlayAnim()
    {
        // Rewinding to 0 and sampling applies the first frame before playing, so a replay restarts
        // from the beginning even mid-animation.
        animation["task_panel_fly_complete"].time = 0;
        animation.Sample();
        animation.Play();
        
        HandleHighlightPos();
        // Scaled by the main UI's CanvasScale to follow canvas scaling.
        highlightEffect.transform.localScale = Vector3.one*Match3.M3Core.Instance._mainUi.CanvasScale;
        highlightEffect.gameObject.SetActive(true);
        highlightEffect.Play();
    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
        _count.gameObject.SetActive(isActive);
    }
}

[System.Serializable]
public class TaskIcon
{
    public GameObject Icon;
    public TaskIconType Type;
}

public class TaskDataUI
{
    public readonly TaskIconType Type;
    public readonly int Amount;

    public TaskDataUI(TaskIconType type, int amount)
    {
        Type = type;
        Amount = amount;
    }
}
