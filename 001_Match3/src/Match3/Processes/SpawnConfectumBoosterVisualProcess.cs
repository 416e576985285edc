/*
 * Animates a bonus flying from the Confectum screen's anchor to a board cell on the effects
 * camera. The constructor works out both endpoints in effects-camera world space and fetches
 * optional lerp settings. Entry instantiates the template's booster shell asynchronously, fills it
 * with the bonus chip prefab on load, and plays a sound. Each update moves the shell, and exit
 * destroys it and refreshes task progress.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Weldavo.Sequencer.Abstract.TransformLerp;
using LoadableContent.Confectum;
using LoadableContent.Confectum.Match3;
using LoadableContent.Confectum.UI;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Match3.Processes
{
    public class SpawnConfectumBoosterVisualProcess : VisualProcessBase
    {
        /// <summary>
        /// Length of the fallback linear flight, used only when no lerp player is configured.
        /// </summary>
        public const float DURATION = 1;

        private readonly ConfectumModel _confectum;
        private readonly Match3MainUI _mainUI;
        private readonly TransformLerpSettingsPlayerBase _player;
        private readonly TransformLerpSettings _settings;
        private readonly BonusType _bonus;
        private readonly ChipColor _color;
        private readonly Vector3 _startPosition;
        private readonly Vector3 _finalPosition;
        private readonly string _sound;
        private ConfectumBooster _target;
        /// <summary>
        /// Set on exit so that a load finishing late destroys its result instead of showing it.
        /// </summary>
        private bool _exited;

        public SpawnConfectumBoosterVisualProcess(ConfectumModel confectum, Cell cell, BonusType bonus, ChipColor color,
            string sound, int duration) : base(duration)
        {
            _confectum = confectum;
            
            _mainUI = UiManager.GetUI<Match3MainUI>(false);
            _bonus = bonus;
            _color = color;
            var confectumUI = UiManager.GetUI<ConfectumMatch3Screen>(false);

            // The anchor is a screen point; z of 10 is the depth used when converting it to world
            // space on the effects camera.
            _startPosition = confectumUI.GetAnchorPosition();
            _startPosition.z = 10;
            _startPosition = _mainUI.effectsCamera.ScreenToWorldPoint(_startPosition);
            // The cell goes from grid to world, to screen through the main camera, then to
            // effects-camera world at the same depth of 10.
            _finalPosition = Camera.main.WorldToScreenPoint(Match3Utils.GridToWorld(cell.Pos.X, cell.Pos.Y));
            _finalPosition.z = 10;
            _finalPosition = _mainUI.effectsCamera.ScreenToWorldPoint(_finalPosition);

            _settings = confectumUI.GetLerpSettings();
            // Without settings there is no player, and OnUpdate falls back to the linear lerp.
            _player = _settings != null ? _settings.GetPlayer() : null;
            _sound = sound;
        }

        protected override void DoOnEnter()
        {
            var loadOp = Addressables.InstantiateAsync("Assets/Events/Confectum/" + _confectum.TemplateID + "/Prefabs/Match3/Booster.prefab"
                , _startPosition, Quaternion.identity, _mainUI.effectsCamera.transform, true);
            loadOp.Completed += operation =>
            {
                if (_exited)
                {
                    if (operation.Result != null)
                        Object.Destroy(operation.Result);
                    return;
                }
                _target = operation.Result.GetComponent<ConfectumBooster>();
                _target.transform.localScale = Vector3.one * _mainUI.CanvasScale;
                
                // The bonus prefab is nested inside the shell; the bonus root and the objects of
                // all its child transforms are moved onto the UIEffects layer.
                var keys = ChipModelBonusBase.GetPrefabName(_bonus, _color);
                var boosterGO = M3Core.Instance.ResourceManager.InstantiatePrefab(keys);
                var gos = new List<GameObject> {boosterGO};
                gos.AddRange(boosterGO.GetComponentsInChildren<Transform>().Select(o => o.gameObject));

                gos.Do(o => { o.layer = LayerMask.NameToLayer("UIEffects"); });

                boosterGO.transform.SetParent(_target.Root);
                boosterGO.transform.localPosition = Vector3.zero;

                // Animators and Animations in the copy are disabled, freezing the prefab's own
                // animation during the flight.
                boosterGO.GetComponentsInChildren<Animator>().Do(a => a.enabled = false);
                boosterGO.GetComponentsInChildren<Animation>().Do(a => a.enabled = false);
                
                M3Core.Instance.GameSounds.PlaySound(_sound);
            };
        }

        public override void OnUpdate()
        {
            if (_target != null)
            {
                if (_player != null)
                {
                    // Progress is TimeSpent over the settings time, clamped to 0..1; for example
                    // 0.5 elapsed with a time of 1 gives 0.5.
                    _player.Play(_target, _startPosition, _finalPosition,
                        Mathf.Clamp01(TimeSpent / _settings.Time));
                }
                else
                {
                    // Fallback uses DURATION; at TimeSpent 0.25 the shell sits a quarter of the
                    // way to the cell.
                    _target.transform.position = Vector3.Lerp(_startPosition, _finalPosition, Mathf.Clamp01(TimeSpent / DURATION));
                }
            }
        }

        public override void OnExit()
        {
            // Marking exit before destroying lets a pending load callback discard its result.
            _exited = true;
            if (_target != null)
                Object.Destroy(_target.gameObject);
            _mainUI.UpdateAllTasksProgress();
        }
    }
}
