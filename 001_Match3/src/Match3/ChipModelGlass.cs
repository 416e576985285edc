/*
 * A glass blocker that does not fall or match and is destroyed by the first hit it receives,
 * playing the glass-break FX. OnHit throws because CheckHit never returns Hitted. It is hit by
 * neighbours and tornadoes, is valid for the color, bomb, hammer and purge tricks, spreads jam
 * when destroyed, and counts as a blocker. While attached, it sets HasGlass on its chip.
 */
using System;

namespace Match3
{
    public class ChipModelGlass : ChipModelBase
    {
        private MultiLevelObjectLinker _linker;


        /// <summary>
        /// IsSwapable is not overridden here, so swap eligibility comes from ChipModelBase.
        /// </summary>
        public override bool IsFallable()
        {
            return false;
        }

        public override bool IsMatchable()
        {
            return false;
        }

        public override bool IsNeighbourHittable()
        {
            return true;
        }

        public override TornadoAffectType GetTornadoAffectType()
        {
            return TornadoAffectType.HIT;
        }

        public override bool IsValidForTrickColor()
        {
            return true;
        }

        public override bool IsValidForTrickBomb()
        {
            return true;
        }

        public override bool IsValidForTrickHammer()
        {
            return true;
        }

        public override bool IsValidForTrickPurge()
        {
            return true;
        }
         
        public override bool DoSpredJamOnDestroy()
        {
            return true;
        }


        public override bool IsBlocker()
        {
            return true;
        }

        public ChipModelGlass(Chip rootChip) : base(rootChip)
        {
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Glass";
        }

        /// <summary>
        /// Any reason destroys the glass in a single hit; it has no levels.
        /// </summary>
        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            return HitResultType.Destroyed;
        }

        public override void OnDestroy(HitReasonBase reason)
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(this,"Prefabs/Match3Fx/PREF_FX_Destroy_Glass_1" ));
        }

        /// <summary>
        /// Reached only if a caller ignores CheckHit's Destroyed verdict.
        /// </summary>
        public override void OnHit(HitReasonBase hitReason)
        {
            throw new Exception($"{GetType()}" + " can't be OnHit -> always on destroy");
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasGlass = true;
        }


        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasGlass = false;
        }



    }
}
