/*
 * Fronts two trick slots, a hammer slot bound to the fixed trick id "trickHummer" and an
 * accumulated bomb slot, and passes calls from the main UI straight through to them. The spoon
 * getter and spoon highlight act on the hammer slot.
 */
using UnityEngine;

public class Match3TrickPanel : MonoBehaviour
{
    [SerializeField] private TrickSlot _hammerSlot;

    [SerializeField] private AccumulatedBombSlot _accumulatedBombSlot;

    public void Initialize(GameSession gameSession)
    {
        _hammerSlot.Initialize(gameSession, "trickHummer");
        _accumulatedBombSlot.Initialize(gameSession);
    }

    public void UpdateItemsCount(GameSession gameSession)
    {
        // Re-running Initialize recomputes the count and rebinds the click handler.
        _hammerSlot.Initialize(gameSession, "trickHummer");
    }

    public void SelectTrick(string trickId)
    {
    }

    public void DeselectAll()
    {
    }

    public void AddAccumulatedBombProgress(float progress)
    {
        _accumulatedBombSlot.AddProgress(progress);
    }

    public void ResetAccumulatedBombProgress()
    {
        _accumulatedBombSlot.ResetProgress();
    }

    public Vector2 GetAccumulatedBombIconPos()
    {
        return _accumulatedBombSlot.GetIconPos();
    }

    public GameObject GetSpoonSlot()
    {
        return _hammerSlot.gameObject;
    }

    public GameObject GetAccumulatedBombSlot()
    {
        return _accumulatedBombSlot.gameObject;
    }

    public void PlayAccumulatedBombDoubleGlow()
    {
        _accumulatedBombSlot.PlayDoubleGlow();
    }

    public void PlayAccumulatedBombGlow()
    {
        _accumulatedBombSlot.PlayGlow();
    }

    public void TutorialRestoreAccumulatedBombAnim()
    {
        _accumulatedBombSlot.TutorialRestoreAnim();
    }

    public void SetSpoonHighlightState(bool isActive)
    {
        _hammerSlot.SetHighlightState(isActive);
    }
}
