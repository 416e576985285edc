/*
 * ScriptableObject that describes sound bursts for SoundEmitter: each emission repeats Count
 * times, and each of its sub-emissions plays a named sound Count times, with delay, volume and
 * pitch drawn from Vector2 ranges.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Particles {
[CreateAssetMenu(fileName = "SoundEmitterData", menuName = "SYTAREX/Sounds/SoundEmitterData")]
public class SoundEmitterData : ScriptableObject {
    public List<Emission> Emissions = new List<Emission>();
    
    [Serializable]
    public class Emission {
        public Vector2 Delay = Vector2.zero;
        public int Count = 1;
        public List<SubEmission> SubEmissions = new List<SubEmission>();

        public float GetDelay() {
            // The float Random.Range treats x as the minimum and y as the maximum; the default
            // zero range gives no delay.
            return UnityEngine.Random.Range(Delay.x, Delay.y);
        }
    }

    [Serializable]
    public class SubEmission {
        public string Sound;
        public int Count = 1;
        public Vector2 Delay = Vector2.zero;
        /// <summary>
        /// Volume and pitch default to the range one to one, so they stay at 1 unless edited.
        /// </summary>
        public Vector2 Volume = Vector2.one;
        public Vector2 Pitch = Vector2.one;

        public float GetDelay() {
            return UnityEngine.Random.Range(Delay.x, Delay.y);
        }
        
        public float GetPitch() {
            return UnityEngine.Random.Range(Pitch.x, Pitch.y);
        }
        
        public float GetVolume() {
            return UnityEngine.Random.Range(Volume.x, Volume.y);
        }
    }
}
}
