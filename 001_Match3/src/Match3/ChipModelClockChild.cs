using UnityEngine;

namespace Match3
{
    public class ChipModelClockChild : ChipModelBase
    {
        private ChipModelClockRoot _root;
        public ChipModelClockChild(Chip rootChip) : base(rootChip)
        {
        }

        public void Initialize(ChipModelClockRoot root)
        {
            _root = root;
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
            return "Prefabs/Match3Elements/PREF_Empty";
        }

      
        
        /// <summary>
        /// The child never decides for itself, so a child and its root always agree on whether a
        /// hit destroys the clock.
        /// </summary>
        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            return _root.CheckHit(hitReason);
        }

        public override void OnDestroy(HitReasonBase hitReason)
        {
            RedispatchHitToRoot(hitReason);
        }

        public override void OnHit(HitReasonBase hitReason)
        {
            RedispatchHitToRoot(hitReason);
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.IsClockChild = true;
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.IsClockChild = false;
        }

        /// <summary>
        /// The target cell comes from the root chip's position, not this child's. The original
        /// reason is wrapped rather than passed on unchanged.
        /// </summary>
        private void RedispatchHitToRoot(HitReasonBase initHitReason)
        {
            var cell = M3Core.Instance.Grid.GetCell(_root.rootChip.Pos.X, _root.rootChip.Pos.Y);
            M3Core.Instance.ProcessManager.StartLogicProcess(new HitCell_LogicProcess(cell,new HitReasonRedispatchHitFromClockChildToRoot(initHitReason)));
        }

    }
}
