/*
 * Replaces the chip in a cell with a bonus chip at game start and shows it appearing. The logic
 * process freezes and protects the current chip when it is built. In DoOnEnter it starts a 0.4 s
 * timer, starts destroying that chip and adds a new bonus chip of the requested type in the same
 * color, then unfreezes the old chip object on exit. The visual process shows the bonus prefab in
 * the effects camera at the cell's screen position, grows and fades it in by configured curves
 * while shrinking the board chip, spawns a burst once past 70%, and on exit restores the chip's
 * scale and removes the cell highlight.
 */
using Weldavo.Core.Extensions;
using Utils;

using UnityEngine;

namespace Match3
{
    public class SpawnStartBooster_LogicProcess : LogicProcessBase
    {
        private readonly Cell targetCell;
        private readonly Chip cachedChip;
        private readonly BonusType _bonusType;
        private readonly ChipColor _color;
        private readonly string _sound;
        
        public SpawnStartBooster_LogicProcess(Cell targetCell, BonusType bonusType, string sound)
        {
            this.targetCell = targetCell;
            _bonusType = bonusType;
            // The color is read from the top model of the chip present at construction, which must
            // be a ChipModelColor or the cast throws; accumulated bombs ignore it and use NONE.
            _color = ((ChipModelColor) targetCell.Chip.TopModel).Color;
            if (_bonusType == BonusType.ACCUMULATED_BOMB)
                _color = ChipColor.NONE;

            cachedChip = targetCell.Chip;
            cachedChip.States.Freezed.Add();
            cachedChip.States.ProtectedFromHit.Add();

            _sound = sound;
        }
        
        protected override void DoOnEnter()
        {
            float delay = 0.4f;
            SetTimer(delay);
            
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChip_LogicProcess(targetCell));
         
            Chip chip = null;
            // Only the four listed bonus types create a chip; for any other type chip stays null
            // and is passed on as is.
            if (_bonusType == BonusType.ACCUMULATED_BOMB)
                chip = LogicFactory.CreateBonusAccumulatedBombInCell(targetCell);
            else if (_bonusType == BonusType.BLAST)
                chip = LogicFactory.CreateBonusBlastInCell(targetCell, _color);
            else if (_bonusType == BonusType.BOMB)
                chip = LogicFactory.CreateBonusBombInCell(targetCell, _color);
            else if (_bonusType == BonusType.CROSS)
                chip = LogicFactory.CreateBonusCrossInCell(targetCell, _color);
            
            M3Core.Instance.ProcessManager.StartLogicProcess(new AddChipToCell_LogicProcess(targetCell, chip));
        }

        protected override void DoOnExit()
        {
            // Releases the states on the chip captured in the constructor, which is the replaced
            // chip, not the new bonus.
            if (cachedChip != null)
            {
                cachedChip.States.Freezed.Remove();
                cachedChip.States.ProtectedFromHit.Remove();
            }
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new SpawnStartBooster_VisualProcess(targetCell, _bonusType, _color, _sound, this.ProcessTimer.Duration);
        }
    }

    public class SpawnStartBooster_VisualProcess : VisualProcessBase
    {
        private GameObject _flyGo;
        private readonly Cell _targetCell;
        private readonly string _flyPrefabPath;
        private readonly Vector3 _startPos;
        private readonly Vector3 _endPos;
        private readonly Match3MainUI _mainUI;
        private readonly string _sound;
        private System.Collections.Generic.List<SpriteRenderer> _renderers;
        private System.Collections.Generic.List<float> _startAlpha;
        
        private GameObject _chipGo;
        private bool _effectSpawned;
        
        public SpawnStartBooster_VisualProcess(Cell targetCell, BonusType bonusType, ChipColor color, string sound, int duration): base(duration)
        {
            _mainUI = UiManager.GetUI<Match3MainUI>();
            
            _targetCell = targetCell;
            _flyPrefabPath = ChipModelBonusBase.GetPrefabName(bonusType, color);
            
            // The cell's world point goes to screen space through the main camera, gets a depth of
            // 10, and comes back into the effects camera's world, so the flying object overlays
            // the board cell. Start and end are the same point, so the Lerp in OnUpdate keeps it
            // still and only scale and alpha change.
            Vector3 worldPos = Match3Utils.GridToWorld(targetCell.Pos.X, targetCell.Pos.Y, 0);
            Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
            screenPos.z = 10;
            _startPos = _endPos = _mainUI.effectsCamera.ScreenToWorldPoint(screenPos);

            _chipGo = targetCell.Chip.GameObject;
            _sound = sound;
        }
        
        protected override void DoOnEnter()
        {
            // показать летучую бомбу
            _flyGo = M3Core.Instance.ResourceManager.InstantiatePrefab(_flyPrefabPath);
            _flyGo.transform.SetParent(_mainUI.effectsCamera.transform);
            _flyGo.transform.localScale = Vector3.one * Constants.Instance.StartBoosterSpawnScale.Evaluate(0);
            _flyGo.transform.position = _startPos;
            // Animators and Animation components are switched off so only this process drives the
            // object; every object in the hierarchy, including the root, is moved to the UIEffects
            // layer.
            _flyGo.GetComponentsInChildren<Animator>().Do(a => a.enabled = false);
            _flyGo.GetComponentsInChildren<Animation>().Do(a => a.enabled = false);
            var uiElements = new System.Collections.Generic.List<GameObject> {_flyGo};
            uiElements.AddRange(_flyGo.GetComponentsInChildren<Transform>().Select(a => a.gameObject));
            uiElements.Do(a => {
                a.layer = LayerMask.NameToLayer("UIEffects");
            });
            
            _startAlpha = new System.Collections.Generic.List<float>();
            // Renderers are collected including inactive ones, and each original alpha is stored
            // at the same index so SetFlyObjAlpha can scale it; the object then starts at half its
            // authored opacity.
            _renderers = _flyGo.GetComponentsInChildren<SpriteRenderer>(true).ToList();
            _renderers.Do(a => { _startAlpha.Add(a.color.a); });
            
            SetFlyObjAlpha(0.5f);
            
            M3Core.Instance.GameSounds.PlaySound(_sound);
        }

        public override void OnUpdate()
        {
            _flyGo.transform.position = Vector3.Lerp(_startPos, _endPos, Progress);
            _flyGo.transform.localScale = Vector3.one * Constants.Instance.StartBoosterSpawnScale.Evaluate(Progress);
            // The board chip's scale uses the alpha curve read backwards, at 1 - Progress.
            _chipGo.transform.localScale = Vector3.one * Constants.Instance.StartBoosterSpawnAlpha.Evaluate(1 - Progress);
            SetFlyObjAlpha(Constants.Instance.StartBoosterSpawnAlpha.Evaluate(Progress));

            if (Progress > 0.7f)
            {
                // The flag makes the burst spawn once, on the first update past Progress 0.7, at
                // the flying object's current position.
                if (!_effectSpawned)
                {
                    _effectSpawned = true;
                
                    // party effect
                    GameObject flash = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Fx/PREF_FX_StartBooster_Appear");
                    flash.transform.position = _flyGo.transform.position;
                    flash.GetComponent<ReusableFxTimed>().Play(1);
                }
            }
        }
        
        /// <summary>
        /// Sets each stored renderer's alpha to Lerp(0, original, alpha); with an original of 0.8
        /// and alpha 0.5 the result is 0.4. Renderers that Unity reports as destroyed are skipped.
        /// </summary>
        private void SetFlyObjAlpha(float alpha)
        {
            for (int i=0 ; i<_startAlpha.Count ; ++i)
            {
                var spriteRenderer = _renderers[i];
                var orgAlpha = _startAlpha[i];
                if (spriteRenderer != null)
                {
                    var c = spriteRenderer.color;
                    c.a = Mathf.Lerp(0, orgAlpha, alpha);
                    spriteRenderer.color = c;
                }
            }
        }

        public override void OnExit()
        {
            // показать бустер на поле
            _chipGo.transform.localScale = Vector3.one;
            
            Object.Destroy(_flyGo);
            _mainUI.UpdateAllTasksProgress();
            _flyGo.transform.localScale = Vector3.one;
            
            // Removes the cell highlight through a separate logic process once the booster is
            // shown on the board.
            M3Core.Instance.ProcessManager.StartLogicProcess(new HighlightCell_LogicProcess(_targetCell, false));
        }
    }
}
