/*
 * A colored flowerbed whose level rises with each hit instead of falling. Below level 3, a hit
 * queues an increment. At level 3 it stops accepting hits and reports IsReadyToSpawn. It is marked
 * undestroyable, stops bonus jam spread, and while attached it sets HasFlowerbed and is registered
 * with the flowerbed manager. Reset runs the base reset and, when visuals are on, plays a flash FX
 * at its cell.
 */
using UnityEngine;
using Utils;

namespace Match3
{
    public class ChipModelFlowerbed : ChipModelMultiLevelBase
    {
        private const int MAX_LEVELS = 3;
        public readonly ChipColor Color;

        /// <summary>
        /// The starting level is not range-checked, so a flowerbed built at level 3 or higher
        /// starts ready and takes no hits.
        /// </summary>
        public ChipModelFlowerbed(Chip rootChip, ChipColor color, int level) : base(rootChip, level)
        {
            Color = color;
        }

        public override void OnAddedIntoChip()
        {
            rootChip.Properties.HasFlowerbed = true;
            M3Core.Instance.OnGridStableManagers.FlowerbedManager.AddFlowerbed(this);
        }

        public override void OnRemovedFromChip()
        {
            rootChip.Properties.HasFlowerbed = false;
            M3Core.Instance.OnGridStableManagers.FlowerbedManager.RemoveFlowerbed(this);
        }

        /// <summary>
        /// For example, level 1 returns Hitted, level 2 returns Hitted, and level 3 returns None.
        /// No hit ever returns Destroyed.
        /// </summary>
        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            if (Level < MAX_LEVELS)
                return HitResultType.Hitted;
            
            return HitResultType.None;
        }

        public override void OnHit(HitReasonBase reason)
        {
            M3Core.Instance.ProcessManager.StartLogicProcess(new IncrementModelLevel_LogicProcess(this));
        }

        public override string GetPrefabName()
        {
            return "Prefabs/Match3Elements/PREF_Chip_Model_Flowerbed_" + (int) Color;
        }


        /// <summary>
        /// Uses the same threshold as CheckHit, so a flowerbed that refuses hits is exactly one
        /// that is ready.
        /// </summary>
        public bool IsReadyToSpawn => Level >= MAX_LEVELS;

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

        public override bool IsNeighbourHittable()
        {
            return true;
        }

        public override bool DoStopBonusJamSpread()
        {
            return true;
        }
        
        public override bool DoStopBonusLinkedJamSpread()
        {
            return true;
        }
       
        
        public override bool IsUndestroyable()
        {
            return true;
        }
        
        public override string GetHitSound()
        {
            return AudioClipName.cracker.ToString();
        }

        /// <summary>
        /// The flash FX is taken from the resource cache, placed at this cell's world position with
        /// a z of 0, and played with a duration argument of 1.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            if (Constants.Instance.Match3WithVisual)
            {
                var fx = M3Core.Instance.ResourceManager.GetInstanceFromCache("Prefabs/Match3Fx/PREF_FX_Box_Close_Flash");
                fx.transform.position = Match3Utils.GridToWorld(rootChip.Pos.X, rootChip.Pos.Y, 0f);
                fx.GetComponent<ReusableFxTimed>().Play(1f);
            }
        }
    }
}
