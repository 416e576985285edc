/*
 * Fires a charged mechanism through a chip, all in the entry step of a process that finishes at
 * once. It starts a lightning explosion at the chip's position in the chip's matching colour,
 * starts destruction of the chip's top model with a removal effect, and marks the mechanism as
 * used. It also hides the current hint and notifies the grid-stable managers. A zero-duration
 * visual then refreshes the mechanism's linker so its on-screen state matches the manager's.
 */
using UnityEngine;

namespace Match3
{
    public class ActivateChargedMechanism_LogicProcess : ImmidiateProcessBase
    {
        private readonly Chip _targetChip;

        public ActivateChargedMechanism_LogicProcess(Chip targetChip)
        {
            _targetChip = targetChip;
        }

        protected override void DoOnEnter()
        {
            // The chip's matching value is read as a colour, and that colour is what the lightning
            // explosion targets.
            var chipColor = (ChipColor) _targetChip.Properties.MatchingValue;
            var expProc = new ExplodeLightning_ProcessLogic(_targetChip.Pos, chipColor, LightningReason.CHARGING_MECHANISM);
            M3Core.Instance.ProcessManager.StartLogicProcess(expProc);

            // Only the top model is destroyed, so any models beneath it on the chip are left
            // alone.
            var destProc = new DestroyChipModel_LogicProcess(_targetChip.TopModel, "Prefabs/Match3Fx/PREF_FX_RemoveChip");
            M3Core.Instance.ProcessManager.StartLogicProcess(destProc);

            M3Core.Instance.ChargingMechanismManager.UseChargedMechanism();
            
            M3Core.Instance.HintManager.HideHint();

            M3Core.Instance.OnGridStableManagers.OnMechanismUsed();
        }

        protected override void DoOnExit()
        {
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new ActivateChargedMechanism_VisualProcess();
        }
    }
    
    public class ActivateChargedMechanism_VisualProcess : VisualProcessBase
    {
        /// <summary>
        /// Zero duration: the only visual work is the single refresh done on entry.
        /// </summary>
        public ActivateChargedMechanism_VisualProcess() : base(0)
        {
        }

        protected override void DoOnEnter()
        {
            var mechanism = M3Core.Instance.ChargingMechanismManager.Mechanism;
            // The mechanism's GameObject must carry a MechanismLinker, because it is used without
            // a null check.
            var linker = mechanism.GameObject.GetComponent<MechanismLinker>();
            linker.Actualize(mechanism);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
