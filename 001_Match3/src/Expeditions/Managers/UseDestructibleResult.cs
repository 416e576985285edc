/*
 * Accumulates the outcome of one manual hit or dynamite blast, so ResourcesManager can send events
 * and save once. Each list stays null until its first item, so readers must check for null.
 */
using System.Collections.Generic;
using Expeditions.Map;
using LoadableContent.Expeditions;

namespace Expeditions.Managers {
public class UseDestructibleResult
{
    public int                       StartEnergy;
    public int                       UsedEnergy;
    public List<EEMapObject>         CompletedObjects;
    public List<EEMapObject>         FailedObjects;
    public List<ExpeditionsSound>         Sounds;
    public List<ResourcesManager.DropResult> DropResults;

    /// <summary>
    /// Starting budget minus energy used; with 10 at the start and 3 used this gives 7.
    /// </summary>
    public int RemainedEnergy => StartEnergy - UsedEnergy;

    public UseDestructibleResult(int energy)
    {
        StartEnergy = energy;
    }
        
    public void AddCompleted(EEMapObject mapObject)
    {
        if (CompletedObjects == null)
        {
            CompletedObjects = new() {mapObject};
            return;
        }

        CompletedObjects.Add(mapObject);
    }

    public void AddFailed(EEMapObject mapObject)
    {
        if (FailedObjects == null)
        {
            FailedObjects = new() {mapObject};
            return;
        }
            
        FailedObjects.Add(mapObject);
    }

    /// <summary>
    /// Sounds are de-duplicated, so a sound shared by several objects plays once; completed, failed
    /// and drop entries keep duplicates.
    /// </summary>
    public void AddSound(ExpeditionsSound sound)
    {
        if (Sounds == null)
        {
            Sounds = new() {sound};
            return;
        }

        if (Sounds.Contains(sound))
        {
            return;
        }

        Sounds.Add(sound);
    }

    public void AddDrop(ResourcesManager.DropResult dropResult)
    {
        if (DropResults == null)
        {
            DropResults = new() {dropResult};
            return;
        }
        DropResults.Add(dropResult);
    }
    /// <summary>
    /// Only adds up; the manual path checks UsedEnergy to decide whether the hit did anything.
    /// </summary>
    public void SpendEnergy(int energy)
    {
        UsedEnergy += energy;
    }
}
}
