/*
 * Holds NPC data for an expedition: brushes with their authored states, plus walk, rotation and
 * show/hide tuning that CharacterController reads each time through delegates.
 */
using System;
using System.Collections.Generic;
using Expeditions.Map;
using Expeditions.Map.Character;
using Expeditions.Palette;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Expeditions.Narrative
{
    public class NPCConfig : ScriptableObject
    {
        public List<NPCBrush> Brushes;
        public float WalkSpeed = 2;
        public float RotateDuration = .1f;
        /// <summary>
        /// Used both as a straight-line limit in cells and as the pathfinder's length limit.
        /// </summary>
        public int MaxWalkDistance = 15;
        public float ShowHideDuration = 1f;
        public float WalkAnimSpeed = 1f;
    }

    [Serializable]
    public class NPCBrush
    {
        public EEBrush Brush;
        public List<NPCState> States;
    }

    [Serializable]
    public class NPCPosition
    {
        public GridPosition TriggerCell;
        public GridPosition TargetCell;
    }
    
    [Serializable]
    public class NPCRotation
    {
        public bool ChangeAngle;
        [ShowIf("ChangeAngle", true)]
        public float Angle;

        /// <summary>
        /// Returns Angle only when ChangeAngle is set; otherwise null.
        /// </summary>
        public float? GetRotation()
        {
            if (ChangeAngle)
                return Angle;

            return null;
        }
    }

    [Serializable]
    public class NPCState
    {
        public string Description;
        public GridPosition TriggerCell;
        public GridPosition TargetCell;
        public NPCRotation Rotation;
    }
    
    [Serializable]
    public class NPCRotationInfo
    {
        public EEBrush Brush;
        public NPCRotation Rotation;
    }
}
