/*
 * Turns player interaction with expedition map objects into resource changes. Clicks and use
 * events are routed by object kind to decoration, chest, building and destructible handlers, and
 * dynamite events reuse the destructible path. Each handler looks up the object's table data in
 * the session's map resources and updates progress in the model's per-object managers. It then
 * grants drops through the GiveResources overloads and saves the expedition model. Every
 * expedition resource granted also charges the chargeable dynamite through the configured charge
 * list. Results reach the view only as events sent through the session, such as sounds, animations
 * and completion notices.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Welrafen.MCMU.GD;
using Events.UIEvents;
using Expeditions.Map;
using Expeditions.Map.Dynamite;
using Expeditions.Map.Events;
using Expeditions.Palette;
using Expeditions.Resources;
using Helpers.Log;
using LoadableContent.Expeditions;
using LoadableContent.Expeditions.Objects.Buildings;
using LoadableContent.Expeditions.Objects.Decorations;
using LoadableContent.Expeditions.Objects.Destructible;
using LoadableContent.Expeditions.Resources;

using LoadableContent.Expeditions.UI;
using LoadableContent.Expeditions.UI.Building;
using UnityEngine;
using PlaySound = Expeditions.Map.Events.PlaySound;
using WidgetsScreen = LoadableContent.Expeditions.UI.WidgetsScreen;

namespace Expeditions.Managers {
public class ResourcesManager : ExpeditionManagerBase
{
    /// <summary>
    /// Drops earned by one destructible object in a single hit. Min holds the object's minimum drop
    /// and Max its maximum drop when the hit crossed their thresholds; either stays null otherwise.
    /// </summary>
    public class DropResult
    {
        public EEMapObject       MapObject { get; }
        public Drop              Min;
        public Drop              Max;

        public DropResult(EEMapObject mapObject)
        {
            MapObject = mapObject;
        }

        /// <summary>
        /// True when at least one drop is set; an empty result is also what comes back when no
        /// destructible data was found.
        /// </summary>
        public bool Any()
        {
            return Min != null || Max != null;
        }
    }
    /// <summary>
    /// Source tags passed to energy tracking; the dynamite tag gets the dynamite type appended
    /// after an underscore.
    /// </summary>
    private const string DESTRUCTION_MANUAL = "manual";
    private const string DESTRUCTION_DYNAMITE = "dynamite";

    private LoadableContent.Expeditions.Resources.ResourcesManager _resourcesManager;
    private DestructibleObjectsManager _destructibleObjectsManager;
    private ExpeditionSession _expeditionSession;
    private DecorationObjectsManager _decorationObjectsManager;
    private BuildingObjectsManager _buildingObjectsManager;
    /// <summary>
    /// Charge table pairing a resource with the percent it adds to the chargeable dynamite; read by
    /// ChargeDynamite.
    /// </summary>
    private List<DynamiteCharge> _dynamiteCharges;

    /// <summary>
    /// Caches references to the model's sub-managers and the charge list, so every handler works on
    /// the same objects.
    /// </summary>
    public ResourcesManager(ExpeditionSession expeditionSession)
    {
        _expeditionSession = expeditionSession;
        _resourcesManager = expeditionSession.ExpeditionModel.ResourcesManager;
        _destructibleObjectsManager = expeditionSession.ExpeditionModel.DestructibleObjects;
        _decorationObjectsManager = expeditionSession.ExpeditionModel.DecorationObjects;
        _buildingObjectsManager = expeditionSession.ExpeditionModel.BuildingObjects;
        _dynamiteCharges = _expeditionSession.MapResources.DynamiteCharges;
    }

    private void Save()
    {
        _expeditionSession.ExpeditionModel.Save();
    }

    
    public override bool OnEvent(ExpeditionEvent expeditionEvent)
    {
        switch (expeditionEvent)
        {
            // Buildings are not used on click; every other clicked object is re-sent as a
            // UseObject event rather than handled directly.
            case ClickObject clickObject:
                switch (clickObject.MapObject.Specific)
                {
                    case ObjectSpecificType.Building:
                    case ObjectSpecificType.BlockingBuilding:
                        break;
                    default:
                        _expeditionSession.SendEvent(new UseObject(clickObject.MapObject));
                        break;
                }

                break;
            case UseObject useObject:
                UseObject(useObject);
                break;
            case DynamiteObjects dynamiteObjects:
                DynamiteObjects(dynamiteObjects);
                break;
            case GiveResources giveResource:
                GiveResources(giveResource.MapObject, giveResource.Resources, giveResource.Source);
                break;
            // Chest drops are granted only when the stars animation reports it has finished;
            // UseChest starts that animation after spending the requirement.
            case AnimateStarsFinished animateStarsFinished:
                ApplyChest(animateStarsFinished.MapObject);
                break;
        }
        // Returns true whatever the event type, handled or not.
        return true;
    }

    /// <summary>
    /// Drops all references and empties the charge list; every handler dereferences these fields,
    /// so no events may be handled afterwards.
    /// </summary>
    public override void Dispose()
    {
        _resourcesManager = null;
        _destructibleObjectsManager = null;
        _expeditionSession = null;
        _decorationObjectsManager = null;
        _buildingObjectsManager = null;
        _dynamiteCharges.Clear();
        _dynamiteCharges = null;

    }

    /// <summary>
    /// Buildings reach here only through a UseObject event sent directly, since OnEvent does not
    /// forward clicks on them. Inert kinds are ignored and an unknown kind throws.
    /// </summary>
    private void UseObject(UseObject useObject)
    {
        switch (useObject.MapObject.Specific)
        {
            case ObjectSpecificType.Destructible:
                UseDestructible(useObject.MapObject);
                break;
            case ObjectSpecificType.Chest:
                UseChest(useObject.MapObject);
                break;
            case ObjectSpecificType.Decoration:
                UseDecoration(useObject.MapObject);
                break;
            case ObjectSpecificType.Building:
            case ObjectSpecificType.BlockingBuilding:
                UseBuilding(useObject.MapObject);
                break;
            case ObjectSpecificType.None:
            case ObjectSpecificType.Decal:
            case ObjectSpecificType.Blocker:
            case ObjectSpecificType.Ground:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Each decoration pays out once: the used flag is checked first, and Complete marks it after
    /// the drops are granted. A decoration with no table entry stays unused, while one with an
    /// entry but a null drop list is still marked used.
    /// </summary>
    private void UseDecoration(EEMapObject mapObject)
    {
        if (_decorationObjectsManager.IsAlreadyUsed(mapObject.Uid))
        {
            return;
        }

        DropTable.Element element = _expeditionSession.MapResources.Decorations.Get(mapObject);
        if (element == null)
        {
            return;
        }
        
        List<Drop> drops = element.DropList;
        if (drops != null)
        {
            GiveResources(mapObject, drops, "expedition_drop_decoration");
        }
        _decorationObjectsManager.Complete(mapObject.Uid);
        Save();
    }

    /// <summary>
    /// Chests with no requirement open at once. Otherwise the requirement must be affordable; if it
    /// is not, only a stars shortfall opens the stars window and any other shortfall does nothing.
    /// When affordable, the star widget is hidden, the stars animation started and the requirement
    /// spent, while the drops wait for AnimateStarsFinished, which calls ApplyChest.
    /// </summary>
    private void UseChest(EEMapObject mapObject)
    {
        DropTable.Element element = _expeditionSession.MapResources.Chests.Get(mapObject);
        if (element == null)
        {
            LogHelper.Log($"Undefined chest drop for {mapObject}", LogLevel.Editor);
            return;
        }

        if (element.Requirement == ExpeditionResource.None)
        {
            ApplyChest(mapObject);
            return;
        }

        // A current value equal to RequirementCount is enough; only a strictly smaller value
        // blocks the chest.
        if (_resourcesManager.GetResourceValue(element.Requirement).Value < element.RequirementCount)
        {
            if (element.Requirement == ExpeditionResource.Stars)
            {
                _expeditionSession.ExpeditionModel.UIHelper.GetStarsUI(ui =>
                {
                    ui.Initialize(_expeditionSession);
                    ui.ShowWindow();
                });
            }

            return;
        }

        _expeditionSession.SendEvent(new HideWidget(mapObject.Uid, WidgetsScreen.WidgetType.Stars));

        _expeditionSession.SendEvent(new AnimateStars(mapObject, element.RequirementCount));

        _resourcesManager.SpendResource(element.Requirement, element.RequirementCount,
            "expedition_chest");
    }
    
    /// <summary>
    /// Looks the chest up again, grants its drops, then marks it completed and plays the opening
    /// and drop sounds before saving.
    /// </summary>
    private void ApplyChest(EEMapObject mapObject)
    {
        DropTable.Element element = _expeditionSession.MapResources.Chests.Get(mapObject);
        if (element == null)
        {
            LogHelper.Log($"Undefined chest drop for {mapObject}", LogLevel.Editor);
            return;
        }

        List<Drop> drops = element.DropList;
        if (drops != null)
        {
            GiveResources(mapObject, drops, "expedition_drop_chest");
        }

        _expeditionSession.SendEvent(new CompleteObjects(new() {mapObject}));
        _expeditionSession.SendEvent(new PlaySound(ExpeditionsSound.open_chest));
        _expeditionSession.SendEvent(new PlaySound(ExpeditionsSound.drop_chest));
        Save();
    }

    /// <summary>
    /// Opens the build window for the building's current stage without spending anything;
    /// currentState + 1 is shown, so the first stage reads as 1 of States.Count. The callbacks let
    /// the window locate a missing resource near the building, build the stage through
    /// BuildBuilding, or send a GiveResources event with the stage requirements under the "admin"
    /// source.
    /// </summary>
    private void UseBuilding(EEMapObject mapObject)
    {
        BuildingObjectState state = GetBuildingState(mapObject);

        if (state.Completed)
        {
            LogHelper.Log($"Building {mapObject} already completed", LogLevel.Editor);
            return;
        }

        BuildingObjectsTable.Element data = _expeditionSession.MapResources.Buildings.Get(mapObject.Id,
            mapObject.GetBrushHash(true));
        if (data == null)
        {
            LogHelper.Log($"There is no data for building {mapObject}", LogLevel.Editor);
            return;
        }

        int currentState = state.State;
        int maxState = data.States.Count;

        BuildingObjectsTable.State requirement = data.Get(currentState);
        // The camera moves to the building before the window is requested.
        _expeditionSession.CameraManager.MoveTo(mapObject);
        _expeditionSession.ExpeditionModel.UIHelper.GetBuildUI(ui =>
        {
            ui.Initialize(_expeditionSession,
                data.localizationKey, requirement.List.Select(value => new ResourceValueRequirement(
                    _resourcesManager.GetResourceValue(value.Id), value)).ToList(), currentState + 1, maxState,
                resource => { _expeditionSession.SendEvent(new FindResource(resource, mapObject.Position)); },
                () => { BuildBuilding(mapObject); },
                () => { _expeditionSession.SendEvent(new GiveResources(mapObject, requirement.List, "admin")); });
            ui.ShowWindow();
        });
    }

    /// <summary>
    /// Runs later from the build window callback, so it repeats the completed and data checks and
    /// gates on IsEnough before anything is spent.
    /// </summary>
    private void BuildBuilding(EEMapObject mapObject)
    {
        BuildingObjectState state = GetBuildingState(mapObject);

        if (state.Completed)
        {
            LogHelper.Log($"Building {mapObject} already completed", LogLevel.Editor);
            return;
        }

        BuildingObjectsTable.Element data = _expeditionSession.MapResources.Buildings.Get(mapObject.Id,
            mapObject.GetBrushHash(true));
        if (data == null)
        {
            LogHelper.Log($"There is no data for building {mapObject}", LogLevel.Editor);
            return;
        }

        BuildingObjectsTable.State requirement = data.Get(state.State);
        if (!_resourcesManager.IsEnough(requirement.List))
        {
            return;
        }

        // Spends what GetRequirement returns for the stage requirements and the state's
        // SpentResources, and reports exactly that list in SpendResourcesCompleted.
        List<ResourceValue> spent = _resourcesManager.GetRequirement(requirement.List, state.SpentResources);

        _resourcesManager.SpendResources(spent, "expedition_build");
        _expeditionSession.SendEvent(new SpendResourcesCompleted(mapObject, spent));

        LogHelper.Log($"Complete state {state.State} of building {mapObject}", LogLevel.Editor);

        // IsCompleted is evaluated only after CompleteCurrentState, so it reads state.State as
        // that call left it.
        _buildingObjectsManager.CompleteCurrentState(state);
        bool isCompleted = data.IsCompleted(state.State);
        
        if (isCompleted)
        {
            _buildingObjectsManager.Complete(state);
            LogHelper.Log($"Complete building {mapObject}", LogLevel.Editor);
        }

        _expeditionSession.SendEvent(new PlaySound(mapObject.BrushAsset.CompleteStateSound));
        // The state change event carries the stage number cast to MapObjectState and whether the
        // whole building is now complete.
        _expeditionSession.SendEvent(new ObjectStateChanged(mapObject, (MapObjectState)state.State, isCompleted, true));

        // The building reward is granted only on the stage that finishes the building, and only
        // when the reward list is not empty.
        if (isCompleted && data.Reward.Any())
        {
            GiveResources(mapObject, data.Reward, "expedition_drop_building");
        }

        Save();
    }

    /// <summary>
    /// Runs the same checks as BuildBuilding without spending or saving, for callers that only need
    /// to know whether the current stage is affordable.
    /// </summary>
    public bool IsBuildReady(EEMapObject mapObject)
    {
        BuildingObjectState state = GetBuildingState(mapObject);

        if (state.Completed)
        {
            LogHelper.Log($"Building {mapObject} already completed", LogLevel.Editor);
            return false;
        }

        BuildingObjectsTable.Element data = _expeditionSession.MapResources.Buildings.Get(mapObject.Id,
            mapObject.GetBrushHash(true));
        if (data == null)
        {
            LogHelper.Log($"There is no data for building {mapObject}", LogLevel.Editor);
            return false;
        }

        BuildingObjectsTable.State requirement = data.Get(state.State);
        return _resourcesManager.IsEnough(requirement.List);
    }

    public BuildingObjectState GetBuildingState(EEMapObject mapObject)
    {
        return _buildingObjectsManager.Get(mapObject.Uid);
    }

    /// <summary>
    /// Manual hit paid from the player's energy pool. If nothing was used, for example with zero
    /// energy, the method returns before any events, save or energy removal. Energy is removed only
    /// after the result is applied, and EnergyConsumed carries the energy left and the amount used.
    /// </summary>
    private void UseDestructible(EEMapObject mapObject)
    {
        int availableEnergy = _resourcesManager.Energy.GetCurrent(false);
        UseDestructibleResult useDestructibleResult = new UseDestructibleResult(availableEnergy);
        UseDestructible(useDestructibleResult, mapObject, availableEnergy, DESTRUCTION_MANUAL);
        if (useDestructibleResult.UsedEnergy <= 0)
        {
            return;
        }

        ApplyUseDestructibleResult(useDestructibleResult);

        _resourcesManager.Energy.Remove(useDestructibleResult.UsedEnergy);
        UIEventManager.OnEvent(new EnergyEvent("EnergyEvent.SPEND"));
        _expeditionSession.SendEvent(
            new EnergyConsumed(_resourcesManager.Energy.GetCurrent(false), useDestructibleResult.UsedEnergy));
    }

    /// <summary>
    /// Plays each collected sound, reports completed objects as one batch and failed objects one by
    /// one, grants the drops, then saves once for the whole hit.
    /// </summary>
    private void ApplyUseDestructibleResult(UseDestructibleResult useDestructibleResult)
    {
        if (useDestructibleResult.Sounds != null)
        {
            foreach (ExpeditionsSound sound in useDestructibleResult.Sounds)
            {
                _expeditionSession.SendEvent(new PlaySound(sound));
            }
        }

        if (useDestructibleResult.CompletedObjects != null)
        {
            _expeditionSession.SendEvent(new CompleteObjects(useDestructibleResult.CompletedObjects));
        }

        if (useDestructibleResult.FailedObjects != null)
        {
            foreach (EEMapObject mapObject in useDestructibleResult.FailedObjects)
            {
                _expeditionSession.SendEvent(new CompleteObjectFailed(mapObject));
            }
        }

        if (useDestructibleResult.DropResults != null)
        {
            foreach (DropResult dropResult in useDestructibleResult.DropResults)
            {
                GiveDestructibleDrop(dropResult);
            }
        }

        Save();
    }

    /// <summary>
    /// Applies up to availableEnergy to one object and records the outcome into
    /// useDestructibleResult without sending events. With object energy 5, 2 already spent and 2
    /// available, spend is 2 and to is 0.8, so the object is added as failed. With 4 available,
    /// spend is capped at the 3 required, to is 1 and the object is completed.
    /// </summary>
    private void UseDestructible(UseDestructibleResult useDestructibleResult, EEMapObject mapObject,
        int availableEnergy, string source)
    {
        if (availableEnergy < 1)
        {
            return;
        }

        DestructibleObjectState objectState = GetObjectState(mapObject);

        int maximumEnergy = GetEnergyForObject(mapObject);
        int spendEnergy = objectState.GetSpendEnergy(maximumEnergy);
        int required = maximumEnergy - spendEnergy;
        int spend = Mathf.Min(availableEnergy, required);
        float to = (spendEnergy + spend) / (float) maximumEnergy;
        bool complete = to >= 1;

        // GetDestructibleDrop reads the stored Percent and drop flags, so it must run before Set
        // records the new fraction.
        DropResult drop = GetDestructibleDrop(mapObject, objectState, to);
        if (drop.Any())
        {
            useDestructibleResult.AddDrop(drop);
            useDestructibleResult.AddSound(mapObject.BrushAsset.DropSound);
        }

        _destructibleObjectsManager.Set(objectState.Uid, drop.Min != null, drop.Max != null, to);

        if (complete)
        {
            useDestructibleResult.AddCompleted(mapObject);
        }
        else
        {
            useDestructibleResult.AddFailed(mapObject);
        }

        // Energy tracking is skipped when nothing was spent.
        if (spend > 0)
        {
            _expeditionSession.ExpeditionModel.Tracker.TrackEnergy(mapObject, spend, !complete, source);
        }

        // The hit object becomes the saved current position, which GetStartPosition later returns.
        _expeditionSession.ExpeditionModel.ExpeditionData.CurrentPosition = mapObject.Position;
        useDestructibleResult.SpendEnergy(spend);
    }

    /// <summary>
    /// Grants Min and Max together, so both appear in one animation.
    /// </summary>
    private void GiveDestructibleDrop(DropResult drop)
    {
        List<Drop> drops = new List<Drop>();
        if (drop.Min != null)
        {
            drops.Add(drop.Min);
        }

        if (drop.Max != null)
        {
            drops.Add(drop.Max);
        }

        GiveResources(drop.MapObject, drops, "expedition_drop");
    }

    /// <summary>
    /// Each destruction applies its own ConsumedEnergy to its object, all into one shared result,
    /// so sounds, completions and drops are sent and saved once. Unlike the manual path, nothing is
    /// removed from the energy pool here.
    /// </summary>
    private void DynamiteObjects(DynamiteObjects dynamiteObjects)
    {
        UseDestructibleResult useDestructibleResult = new UseDestructibleResult(dynamiteObjects.Energy);
        foreach (Dynamite.Destruction destruction in dynamiteObjects.Elements)
        {
            UseDestructible(useDestructibleResult, destruction.MapObject, destruction.ConsumedEnergy,
                $"{DESTRUCTION_DYNAMITE}_{dynamiteObjects.Type}");
        }

        ApplyUseDestructibleResult(useDestructibleResult);
    }

    public DestructibleObjectState GetObjectState(EEMapObject mapObject)
    {
        return _destructibleObjectsManager.Get(mapObject.Uid);
    }

    /// <summary>
    /// Decides drops from the progress one hit crosses, from the stored Percent to the new fraction
    /// to. The minimum drop is due at 20% and the maximum at 100%, but a single hit covering at
    /// least 80% while neither drop has been given grants the maximum at once and moves the minimum
    /// to completion. From 0 to 0.3 gives Min, and a later hit to 1 gives Max; one hit from 0 to
    /// 0.8 gives Max only, and one from 0 to 1 gives both.
    /// </summary>
    private DropResult GetDestructibleDrop(EEMapObject mapObject, DestructibleObjectState objectState, float to)
    {
        float from = objectState.Percent;

        float diff = to - from;
        DropResult destructibleResult = new DropResult(mapObject);
        
        const float middle = 0.2f;
        const float last = 0.8f;
        const float complete = 1f;
        
        bool middleCompleted = objectState.Min;
        bool lastCompleted = objectState.Max;

        bool min = false;
        bool max = false;

        if (!middleCompleted && !lastCompleted && diff >= last)
        {
            max = true;
            lastCompleted = true;
        }
        
        if (!middleCompleted)
        {
            if (lastCompleted)
            {
                min = to >= complete;
            }
            else
            {
                min = to >= middle;
            }
        }

        if (!lastCompleted)
        {
            max = to >= complete;
        }

        if (!min && !max)
        {
            return new DropResult(mapObject);
        }

        // Drop data is keyed by the brush's virtual hash code; when it is missing, an error is
        // logged and an empty result returned, so no drop is granted for this hit.
        EEBrush brush = GetBrush(mapObject);
        DestructibleObjectsTable.Element destructibleData =
            _expeditionSession.MapResources.Destructible.Get(brush.GetVirtualHashCode());
        if (destructibleData == null)
        {
            Debug.LogError($"There is no destructible data for brush {brush.name}");
            return new DropResult(mapObject);
        }

        if (min)
        {
            destructibleResult.Min = destructibleData.DropMinimum;
        }

        if (max)
        {
            destructibleResult.Max = destructibleData.DropMaximum;
        }
        return destructibleResult;
    }

    /// <summary>
    /// Tallies repeated resources into one Drop per type with a count, then grants them through the
    /// Drop overload. Wood, Wood, Stone becomes Wood with count 2 and Stone with count 1.
    /// </summary>
    private void GiveResources(EEMapObject mapObject, IEnumerable<ExpeditionResource> resources, string source)
    {
        List<Drop> drops = new List<Drop>();

        resources.Do(res =>
        {
            Drop drop = drops.FirstOrDefault(a => a.Type == res);
            if (drop == null)
            {
                drop = new Drop();
                drop.Type = res;
                drop.Count = 0;
                drops.Add(drop);
            }

            drop.Count++;
        });

        GiveResources(mapObject, drops, source);
    }

    /// <summary>
    /// A drop can carry both a standard reward and an expedition resource. The standard reward is
    /// applied through ApplyRewardsCommand with price 0 and shown by its icon, and an Item reward
    /// appends one animation entry per unit. A None resource type skips only the resource part. The
    /// animation is sent only if something was appended.
    /// </summary>
    private void GiveResources(EEMapObject mapObject, IEnumerable<Drop> drops, string source)
    {
        AnimateGiveResources.ResourcesContainer container = new AnimateGiveResources.ResourcesContainer();
        foreach (Drop drop in drops)
        {
            if (drop.StandardReward.Type != RewardType.None && drop.StandardReward.Count > 0)
            {
                _expeditionSession.ExpeditionModel.GameSession.CommandProcessor.Execute(new ApplyRewardsCommand(new()
                    {drop.StandardReward}, price: 0, source: source));
                RewardDescription rewardDescription =
                    RewardHelper.GetRewardDescription(drop.StandardReward);
                if (drop.StandardReward.Type == RewardType.Item)
                {
                    for (int i = 0; i < drop.StandardReward.Count; i++)
                    {
                        container.Append(drop.StandardReward.Type, rewardDescription.Icon, drop.StandardReward.Count);
                    }
                }
                else
                {
                    container.Append(drop.StandardReward.Type, rewardDescription.Icon);
                }
            }

            if (drop.Type == ExpeditionResource.None)
            {
                continue;
            }

            GiveResources(drop.Type, drop.Count, source);
            container.Append(drop.Type, drop.Type.ToString(), drop.Count);

        }

        if (container.Any())
        {
            _expeditionSession.SendEvent(new AnimateGiveResources(mapObject, container));
        }
    }

    /// <summary>
    /// Grants each resource value and sends the animation every time, even for an empty list.
    /// </summary>
    private void GiveResources(EEMapObject mapObject, IEnumerable<ResourceValue> values, string source)
    {
        AnimateGiveResources.ResourcesContainer container = new AnimateGiveResources.ResourcesContainer();
        foreach (ResourceValue value in values)
        {
            GiveResources(value.Id, value.Value, source);
            container.Append(value.Id, value.Id.ToString(), value.Value);
        }

        _expeditionSession.SendEvent(new AnimateGiveResources(mapObject, container));
    }

    /// <summary>
    /// Every expedition resource gain in this class comes through here, so each one also charges
    /// dynamite.
    /// </summary>
    private void GiveResources(ExpeditionResource resource, int value, string source)
    {
        _resourcesManager.AddResource(resource, value, source: source);
        ChargeDynamite(resource, value);
    }

    /// <summary>
    /// Only the first charge entry matching the resource counts; it adds value times its Percent,
    /// so 3 units at a Percent of 5 add 15.
    /// </summary>
    private void ChargeDynamite(ExpeditionResource resource, int value)
    {
        foreach (DynamiteCharge dynamiteCharge in _dynamiteCharges)
        {
            if (dynamiteCharge.Resource == resource)
            {
                _resourcesManager.ChargeableDynamite.AddPercent(value * dynamiteCharge.Percent);
                break;
            }
        }
    }

    private EEBrush GetBrush(EEMapObject mapObject)
    {
        return _expeditionSession.PaletteTable.GetBrush(mapObject.GetBrushHash(true));
    }

    /// <summary>
    /// Total energy a destructible takes; an object with no table entry defaults to 1, so a single
    /// hit with any energy completes it.
    /// </summary>
    public int GetEnergyForObject(EEMapObject mapObject)
    {
        return _expeditionSession.MapResources.Destructible.Get(mapObject.GetBrushHash(true))?.Energy ?? 1;
    }

    /// <summary>
    /// Energy still needed, computed by the object state from that total.
    /// </summary>
    public int CurrentEnergyForObject(EEMapObject mapObject)
    {
        DestructibleObjectState objectState = GetObjectState(mapObject);
        int maximum = GetEnergyForObject(mapObject);

        return objectState.GetRequiredEnergy(maximum);
    }

    public bool AnyEnergy()
    {
        return _expeditionSession.ExpeditionModel.ResourcesManager.Energy.GetCurrent(false) > 0;
    }

    /// <summary>
    /// Returns the position of the last hit object once one has been saved, and the map's camera
    /// start position before that.
    /// </summary>
    public GridPosition GetStartPosition()
    {
        ExpeditionData expeditionData = _expeditionSession.ExpeditionModel.ExpeditionData;
        return !expeditionData.IsCurrentPositionInited() 
            ? _expeditionSession.MapData.StartPositionForCamera 
            : expeditionData.CurrentPosition;
    }

    /// <summary>
    /// Empty; the constructor does all the wiring.
    /// </summary>
    public void Init()
    {
    }
}
}
