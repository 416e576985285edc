/*
 * Persisted progress for one expedition: energy, lives, resources, object states, quests, tutorial
 * and map position. A camera zoom is kept outside this data in PlayerPrefs. Reset returns the
 * progress fields to their starting values so a run can begin again. A (-1, -1) position marks
 * that no position has been recorded yet.
 */
using Welrafen.MCMU.Managers.Manifest.Entries;
using Expeditions.Map;
using Expeditions.Narrative.Quests;
using Expeditions.Tutorial;
using LoadableContent.Expeditions.Objects.Buildings;
using LoadableContent.Expeditions.Objects.Destructible;
using LoadableContent.Expeditions.Resources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LoadableContent.Expeditions
{
    [Serializable]
    public class ExpeditionData : LCData
    {
        /// <summary>
        /// The key is a constant, so every expedition reads and writes the same saved zoom, and
        /// Reset leaves it untouched.
        /// </summary>
        private const string CAMERA_ZOOM_KEY = "expeditions-zoom";

        public EnergyValue Energy;
        public int LevelsComplete = 0;

        public List<int> CompletedObjects = new List<int>();
        public List<ResourceValue> Resources = new List<ResourceValue>();
        public DynamiteState ChargeableDynamite = new DynamiteState();
        
        public List<DestructibleObjectState> DestructibleObjectStates = new List<DestructibleObjectState>();
        public List<int> CompletedDecorations = new List<int>();
        public List<BuildingObjectState> BuildingObjectStates = new List<BuildingObjectState>();

        public QuestData QuestData = new QuestData();
        /// <summary>
        /// This field is readonly, so Reset restores it in place instead of replacing it.
        /// </summary>
        public readonly LivesState LivesState = new LivesState();
        public TutorialData TutorialData = new TutorialData();
        /// <summary>
        /// (-1, -1) is the unset marker that IsCurrentPositionInited compares against.
        /// </summary>
        public GridPosition CurrentPosition = new GridPosition(-1, -1);

        public bool IsInitialResourcesAdded = false;
        public bool IsStartBoostersAdded = false;
        
        public bool HaveSavedZoom => PlayerPrefs.HasKey(CAMERA_ZOOM_KEY);

        /// <summary>
        /// Float.Max = zoom dont set. 
        /// </summary>
        public float Zoom
        {
            get => PlayerPrefs.GetFloat(CAMERA_ZOOM_KEY, float.MaxValue);
            set => PlayerPrefs.SetFloat(CAMERA_ZOOM_KEY, value);
        }

        public bool SagaTutorialCompleted;
        public DateTime LastCheckForceShowInfoTime;
        public int SpentStars;

        public ExpeditionData(string id, DistributionData distribution = null) : base(id, distribution)
        {
            // Energy is created here. ExpeditionModel.Initialize attaches its cap and recharge
            // delegates later.
            Energy = new EnergyValue();
        }

        public void Reset()
        {
            Energy.Restore();
            LevelsComplete = 0;
            CompletedObjects = new List<int>();
            Resources = new List<ResourceValue>();
            DestructibleObjectStates = new List<DestructibleObjectState>();
            CompletedDecorations = new List<int>();
            BuildingObjectStates = new List<BuildingObjectState>();
            QuestData = new QuestData();
            LivesState.Restore();
            IsInitialResourcesAdded = false;
            IsStartBoostersAdded = false;
            TutorialData = new TutorialData();
            CurrentPosition = new GridPosition(-1, -1);
            SagaTutorialCompleted = false;
            // MinValue makes the next Welcome check in ExpeditionModel count as a new day.
            LastCheckForceShowInfoTime = DateTime.MinValue;
            SpentStars = 0;
        }

        public bool IsCurrentPositionInited()
        {
            return CurrentPosition != new GridPosition(-1, -1);
        }
    }
}
