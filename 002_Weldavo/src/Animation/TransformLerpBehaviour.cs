using System;
using System.Collections.Generic;
using Weldavo.Core.Helpers;
using Weldavo.Sequencer.Abstract.TransformLerp;
using UnityEngine;

namespace Weldavo.Animation
{
    /// <summary>
    /// Flies its models' targets from their start to their end along LerpSettings. Once initialized, it plays
    /// while enabled: the progress goes from 0 to 1 over the settings' time (stretched by the models' timings).
    /// </summary>
    public class TransformLerpBehaviour : MonoBehaviour
    {
        public TransformLerpSettings LerpSettings;

        private List<TransformLerpBehaviourModel> _models;
        private List<TransformLerpSettingsPlayerBase> _players;
        private float _progress;

        /// <summary>Plays the models once over the given time, then calls complete.</summary>
        public static void PlaySequence(List<TransformLerpBehaviourModel> models, TransformLerpSettingsBase settings, float time, Action complete)
        {
            var players = models.ConvertAll(model => settings.GetPlayer());
            var span = GetSpan(models);

            MEC.Timing.RunCoroutine(CoroutinesTimers.TimerTickAsFlaot(state =>
            {
                Apply(models, players, state * span);
            }, time, complete));
        }

        public TransformLerpSettingsPlayer CreatePlayer()
        {
            return new TransformLerpSettingsPlayer(LerpSettings);
        }

        public void Initialize(List<TransformLerpBehaviourModel> models)
        {
            _models = models;
            _players = models.ConvertAll(model => (TransformLerpSettingsPlayerBase)CreatePlayer());
            SetProgress(0);
        }

        public void SetProgress(float progress)
        {
            _progress = Mathf.Clamp01(progress);
            if (_models != null)
            {
                Apply(_models, _players, _progress * GetSpan(_models));
            }
        }

        private void Update()
        {
            if (_models == null || _progress >= 1f)
            {
                return;
            }

            var duration = LerpSettings.GetTime() * GetSpan(_models);
            SetProgress(duration > 0 ? _progress + Time.deltaTime / duration : 1f);
        }

        /// <summary>The whole animation's length in units of the settings' time: until the last model lands.</summary>
        private static float GetSpan(List<TransformLerpBehaviourModel> models)
        {
            var span = 1f;
            foreach (var model in models)
            {
                if (model.Timing != null)
                {
                    span = Mathf.Max(span, model.Timing.End);
                }
            }

            return span;
        }

        /// <summary>Places every model at the given point of the animation (in units of the settings' time).</summary>
        private static void Apply(List<TransformLerpBehaviourModel> models, List<TransformLerpSettingsPlayerBase> players, float at)
        {
            for (var i = 0; i < models.Count; i++)
            {
                var model = models[i];
                var state = model.Timing != null ? Mathf.InverseLerp(model.Timing.Start, model.Timing.End, at) : Mathf.Clamp01(at);
                players[i].Play(model.Target, model.From, model.To, state);
            }
        }
    }
}
