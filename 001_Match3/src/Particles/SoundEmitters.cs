/*
 * Passes Initialize and Play on to every SoundEmitter in its list, so the group shares one
 * SoundController and starts together; an empty list does nothing.
 */
using System.Collections.Generic;
using Sounds;
using UnityEngine;

namespace Particles {
public class SoundEmitters : MonoBehaviour {
    public List<SoundEmitter> Emitters = new List<SoundEmitter> ();

    public void Initialize(SoundController soundController) {
        foreach (var emitter in Emitters) {
            emitter.Initialize(soundController);
        }
    }
    
    public void Play() {
        foreach (var emitter in Emitters) {
            emitter.Play();
        }
    }
    
}
}
