/*
 * A clock blocker whose Level starts at 8 and counts down by one per hit through a queued
 * decrement process. A hit that arrives while Level is 1 destroys it. On destruction it queues a
 * clock explosion at its position, removes its own model, and removes the top models of the cells
 * at (X+1,Y), (X,Y+1) and (X+1,Y+1). The visual receives the level once, when it is created. While
 * attached, the chip's clock-root flag is set.
 */
using UnityEngine;

namespace Match3
{
    public class ChipModelClockRoot : ChipModelBase
    {
        /// <summary>
        /// A public, mutable count. DecrementLevel is the only place in this class that changes it.
        /// </summary>
        public  int Level;
        
        public ChipModelClockRoot(Chip rootChip) : base(rootChip)
        {
            Level = 8;
        }

        public override bool IsSwapable()
        {
            return false;
        }

        public override bool IsFallable()
        {
            return false;
        }

        public override bool IsNeighbourHittable()
        {
            return true;
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Clock";
        }

        /// <summary>
        /// Returns the value after the decrement, so the caller sees the new level directly.
        /// </summary>
        public int DecrementLevel()
        {
            Level--;
            return Level;
        }
        
        /// <summary>
        /// Level is read before this hit's own decrement is queued. Starting from 8, with one
        /// decrement applied per earlier hit, the eighth hit sees 1 and returns Destroyed.
        /// </summary>
        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            if (Level == 1)
            {
                return HitResultType.Destroyed;
            }

            return HitResultType.Hitted;
        }
         

        public override void OnDestroy(HitReasonBase hitReason)
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new ClockExplosion_LogicProcess(rootChip.Pos));
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(this, null));
            DestroyChildClockModels();
        }

        /// <summary>
        /// Uses whatever top model sits in each of the three other cells of the 2x2 block that has
        /// the root at its lowest X and Y. Each removal is queued with no FX.
        /// </summary>
        private void DestroyChildClockModels()
        {
            var cell = M3Core.Instance.Grid.GetCell(rootChip.Pos.X + 1, rootChip.Pos.Y);
            var model = cell.Chip.TopModel;
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(model, null));
            
            var cell1 = M3Core.Instance.Grid.GetCell(rootChip.Pos.X, rootChip.Pos.Y+1);
            var model1 = cell1.Chip.TopModel;
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(model1, null));
            
            var cell2 = M3Core.Instance.Grid.GetCell(rootChip.Pos.X+1, rootChip.Pos.Y+1);
            var model2 = cell2.Chip.TopModel;
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(model2, null));
        }
    

        public override void OnHit(HitReasonBase hitReason)
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new DecrementClockLevel_LogicProcess(this));
        }

        /// <summary>
        /// Shows the level at the moment the visual is created; nothing in this class pushes later
        /// level changes to the linker.
        /// </summary>
        public override void OnVisualCreated()
        {
            GameObject.GetComponent<ClockLinker>().SetState(Level);

         
        }
        
        public override void OnAddedIntoChip()
        {
            rootChip.Properties.IsClockRoot = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.IsClockRoot = false;
        }

    }
}
