/*
 * Plays a configured set of sounds through a SoundController by scheduling UniRx timers for each
 * emission and its sub-emissions. Play does nothing until Initialize has run; AddTo ties the
 * timers to this component so they stop when it is destroyed.
 */
using System;
using Sirenix.OdinInspector;
using Sounds;
using UniRx;
using UnityEngine;

namespace Particles {
public class SoundEmitter : MonoBehaviour {
    [InlineEditor] public SoundEmitterData Data;
    public bool PlayOnEnable = true;
    private SoundController _soundController;

    private void OnEnable() {
        // Enabling can happen before Initialize, in which case nothing plays.
        if (PlayOnEnable) {
            Play();
        }
    }

    public void Initialize(SoundController soundController) {
        _soundController = soundController;
    }

    public void Play() {
        if (_soundController == null) {
            return;
        }
        
        foreach (var emission in Data.Emissions) {
            for (var i = 1; i <= emission.Count; i++) {
                // Each repeat draws a fresh delay and multiplies it by i; e.g. Count 3 with draws
                // of 0.2, 0.3 and 0.1 fires at 0.2, 0.6 and 0.3 s, so the order of repeats is not
                // fixed.
                Observable.Timer(TimeSpan.FromSeconds(emission.GetDelay() * i))
                    .Subscribe(l => {
                        PlayEmission(emission);
                    }).AddTo(this);
            }
        }
    }

    private void PlayEmission(SoundEmitterData.Emission emission) {
        foreach (var subEmission in emission.SubEmissions) {
            for (var i = 1; i <= subEmission.Count; i++) {
                // Sub-emission timers start when their emission fires, so the total wait is the
                // emission delay plus the sub-emission delay.
                Observable.Timer(TimeSpan.FromSeconds(subEmission.GetDelay() * i))
                    .Subscribe(l1 => {
                        _soundController.PlaySound(subEmission.Sound, subEmission.GetVolume(), subEmission.GetPitch());
                    }).AddTo(this);
            }
        }
    }
}
}
