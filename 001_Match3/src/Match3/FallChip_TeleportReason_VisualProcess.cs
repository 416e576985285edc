/*
 * Animates a chip falling through a teleport. During the first half of the process it sinks one
 * unit below the entry cell; during the second half it drops from one unit above the exit cell
 * onto it. The teleport at the entry point supplies two masks, which are switched on while the
 * chip moves, and the chip's sprites are set to show only outside masks. Both are restored on
 * exit. NORMAL falls follow the configured fall curve, while other speed types move linearly.
 */
using System.Linq;
using UnityEngine;
using Utils;

namespace Match3
{
    public class FallChip_TeleportReason_VisualProcess : VisualProcessBase
    {
        private readonly Vector3 _startPos1;
        private readonly Vector3 _startPos2;
        private readonly Vector3 _endPos1;
        private readonly Vector3 _endPos2;
        private readonly Chip chip;
        private readonly FallSpeedType _fallSpeedType;
        private readonly SpriteRenderer[] _allSprites;
        private FallState _state;
        private readonly TunerTeleportCommon _teleport;

        public FallChip_TeleportReason_VisualProcess(Chip chip, IPoint from, IPoint to, FallSpeedType fallSpeedType, int duration) : base(duration)
        {
            this.chip = chip;

            _startPos1 = Match3Utils.GridToWorld(from.X, from.Y, 0f);
            _endPos1 = _startPos1 + new Vector3(0, -1, 0);

            _endPos2 = Match3Utils.GridToWorld(to.X, to.Y, 0f);
            _startPos2 = _endPos2 + new Vector3(0, 1, 0);

            this.chip = chip;

            _fallSpeedType = fallSpeedType;

            _allSprites = chip.GameObject.GetComponentsInChildren<SpriteRenderer>();
            // The cast yields null for other teleport kinds, and SetMaskInteractable then does
            // nothing.
            _teleport = M3Core.Instance.TeleportManager.GetTeleportByInPoint(from) as TunerTeleportCommon;
        }

        protected override void DoOnEnter()
        {
            chip.GameObject.transform.position = _startPos1;
            SetMaskInteractable(true);
        }
        
        public override void OnUpdate()
        {
            if(chip == null || chip.GameObject == null) return;
            
            float speedTime = Progress;
            if(_fallSpeedType == FallSpeedType.NORMAL)
            {
                speedTime = Constants.Instance.NewFallCurve.Evaluate(Progress);
            }
            
            if(_state == FallState.In)
            {
                Vector3 pos1 = _startPos1;
                Vector3 pos2 = _endPos1;
                // Double-speed mapping: at speedTime 0.25 the factor is 0.5, so the chip is
                // halfway down the entry step.
                chip.GameObject.transform.position = Vector3.Lerp(pos1, pos2, speedTime * 2f);
                // Past 0.5 the state switches to Out for the next frame, and it never switches
                // back.
                if(speedTime > 0.5f)
                {
                    _state = FallState.Out;
                }
            }
            else
            {
                Vector3 pos1 = _startPos2;
                Vector3 pos2 = _endPos2;
                // At speedTime 0.75 the factor is 0.5, halfway from one unit above the exit cell
                // to the cell itself; at 1 the chip lands exactly.
                chip.GameObject.transform.position = Vector3.Lerp(pos1, pos2, (speedTime - 0.5f) * 2f);
            }
        }

        public override void OnExit()
        {
            if (chip != null && chip.GameObject != null)
            {
                chip.GameObject.transform.position = _endPos2;
            }
            // The mask state is reset even when the chip's object is gone.
            SetMaskInteractable(false);
        }

        private void SetMaskInteractable(bool val)
        {
            if (_teleport == null) return;
            if (_teleport.MaskIn != null) _teleport.MaskIn.SetActive(val);
            if (_teleport.MaskOut != null) _teleport.MaskOut.SetActive(val);
            foreach (var spriteRenderer in _allSprites.Where(x => x != null))
            {
                if (val)
                {
                    // VisibleOutsideMask hides the chip's sprites wherever they overlap the active
                    // teleport masks.
                    spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
                }
                else
                {
                    spriteRenderer.maskInteraction = SpriteMaskInteraction.None;
                }
            }
        }

        private enum FallState
        {
            In = 0,
            Out = 1
        }
    }
}
