using System.Collections.Generic;

/// <summary>
/// Used to prewarm the entire queue - execute, one by one, only as much as player can afford this time
/// </summary>
public class UIPrewarmContainer
{
    /// <summary>
    /// Non-generic base, so screens of different types can share one queue.
    /// </summary>
    private abstract class PrewarmInstanceBase
    {
        public abstract void Prewarm();
        public abstract void Destroy();
    }
    
    private class PrewarmInstance<T> : PrewarmInstanceBase where T : UiBase
    {
        public override void Prewarm()
        {
            UiManager.Prewarm<T>();
        }

        public override void Destroy()
        {
            UiManager.Destroy<T>();
        }
    }
    
    private List<PrewarmInstanceBase> _prewarmList = new List<PrewarmInstanceBase>();
    /// <summary>
    /// The list keeps every registered screen for Destroy even after the queue has handed it out.
    /// </summary>
    private Queue<PrewarmInstanceBase> _prewarmQueue = new Queue<PrewarmInstanceBase>();

    public void Prewarm<T>() where T : UiBase
    {
        PrewarmInstance<T> prewarmInstanceItem = new PrewarmInstance<T>();
        _prewarmQueue.Enqueue(prewarmInstanceItem);
        _prewarmList.Add(prewarmInstanceItem);
    }

    /// <summary>
    /// Destroys every registered type, including ones never prewarmed; UiManager.Destroy returns
    /// early when none exists.
    /// </summary>
    public void Destroy()
    {
        foreach (var prewarmInstance in _prewarmList)
        {
            prewarmInstance.Destroy();
        }
    }

    public void InstantPrewarm()
    {
        // if no more of them left, just pass
        if (IsComplete())
            return;
        
        // execute all the stored data at once
        foreach (var prewarmInstance in _prewarmQueue)
        {
            Prewarm(prewarmInstance);
        }

        // indicate data was already prewarmed
        _prewarmQueue.Clear();
    }

    /// <summary>
    /// One screen per call spreads the creation cost over frames.
    /// </summary>
    public void Update()
    {
        // if complete - return
        if (IsComplete())
            return;

        // prewarm stored data one-by-one
        _prewarmQueue.Dequeue().Prewarm();
    }

    public bool IsComplete()
    {
        // if component already instantly prewarmed or has no more UI left
        return _prewarmQueue == null || _prewarmQueue.Count == 0;
    }

    private void Prewarm(PrewarmInstanceBase prewarmInstanceBase)
    {
        prewarmInstanceBase.Prewarm();
    }
}
