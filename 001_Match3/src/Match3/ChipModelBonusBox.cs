/*
 * A bonus box that neither swaps nor falls. It opens one side at a time as hits arrive, and when
 * its last locked side is hit it starts three bonus-generation processes on its cell and then
 * removes itself. Each hit reason is turned into a list of sides: a neighbour hit gives the side
 * it came from, a violet explosion gives all four sides, and a cross explosion gives the side
 * derived from the blast point. Unlocking is not done directly: it is queued as logic processes
 * that act on this model. The recorded side states are copied onto the visual linker once the
 * visual exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3
{
    public class ChipModelBonusBox : ChipModelBase
    {
        private readonly BonusType  _bonusType;
        /// <summary>
        /// Open state per side. All four sides start locked (false), and within this class only
        /// UnlockSide changes an entry, and only to true.
        /// </summary>
        private readonly Dictionary<Direction, bool> _sideUnlockStates;


               
        public ChipModelBonusBox(Chip rootChip, BonusType bonusType) : base(rootChip)
        {
            _bonusType = bonusType;
            _sideUnlockStates = new Dictionary<Direction, bool>()
            {
                 {Direction.TOP,false},
                 {Direction.DOWN,false},
                 {Direction.LEFT,false},
                 {Direction.RIGHT,false}
            };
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
            var detail = "";
            // A bonus type other than these four leaves detail unset, so no type suffix is added
            // to the prefab path.
            switch (_bonusType)
            {
                case BonusType.BLAST: detail = "BLAST";
                    break;
                case BonusType.CROSS: detail = "CROSS";
                    break;
                case BonusType.LIGHTNING: detail = "LIGHTNING";
                    break;
                                      
                case BonusType.BOMB: detail = "BOMB";
                    break;
            }

            return "Prefabs/Match3Elements/PREF_Chip_Model_BonusBox_" + detail;
        }
        
        /// <summary>
        /// The decision is made before this hit's sides are unlocked, so the sides the hit is about
        /// to open count as open. For example, with TOP and LEFT open, a neighbour hit from DOWN
        /// leaves RIGHT locked and returns Hitted. A later hit from RIGHT finds every other side
        /// open and returns Destroyed. A reason type not handled below gives an empty list, so it
        /// destroys the box only if all four sides are already open.
        /// </summary>
        public override HitResultType CheckHit(HitReasonBase hitReason)
        {
            
            var currentSides = GetDirectionsByHitReason(hitReason);
            if (AllButThisAreBroken(currentSides)){
                return HitResultType.Destroyed;
            }
            
            return HitResultType.Hitted;
        }

      
       
        /// <summary>
        /// The final hit's sides are queued first so the last side also shows as opened. Then three
        /// generation processes at this box's position, and finally the model removal with the
        /// magic FX, are queued in that order.
        /// </summary>
        public override void OnDestroy(HitReasonBase hitReason)
        {
            HitSides(hitReason);

            for (int i = 0; i < 3; i++)
            {
                M3Core.Instance.ProcessManager.StartLogicProcess(new BonusBoxGenerateBonus_LogicProcess( rootChip.Pos, _bonusType));
            }

            M3Core.Instance.ProcessManager.StartLogicProcess(new DestroyChipModel_LogicProcess(this, "Prefabs/Match3Fx/PREF_FX_RemoveMagic"));

        }

        public override void OnHit(HitReasonBase hitReason)
        {
            HitSides(hitReason);
        }
        

        /// <summary>
        /// Each direction gets its own unlock process, so a violet explosion queues four of them.
        /// </summary>
        private void HitSides(HitReasonBase hitReason)
        {
            var dirs = GetDirectionsByHitReason(hitReason);
            foreach (var dir in dirs)
            {
                M3Core.Instance.ProcessManager.StartLogicProcess(new BonusBoxUnlockSide_LogicProcess(this, dir));
            }
        }
        
        
        private List<Direction> GetDirectionsByHitReason(HitReasonBase hitReason)
        {
            var sides = new List<Direction>();

            if (hitReason.Type == HitReasonType.Neighbour)
            {
                // Relies on a Neighbour-type reason being a HitReasonNeighbourHit that carries the
                // direction of the hit.
                var reasonNeighbour = hitReason as HitReasonNeighbourHit;
                sides.Add(reasonNeighbour.HitFromDir);
            }

            if (hitReason.Type == HitReasonType.VioletExplosion)
            {
                sides.Add(Direction.TOP);
                sides.Add(Direction.DOWN);
                sides.Add(Direction.LEFT);
                sides.Add(Direction.RIGHT);
            }

            if (hitReason.Type == HitReasonType.CrossExplosion)
            {
                var reasonExplosion = hitReason as HitReasonCrossExplosion;
                // The side is derived from this box's grid position and the explosion point.
                var dir = Match3Utils.GetDirectionTargetBySource(rootChip.Pos, reasonExplosion.ExplodePoint);
                sides.Add(dir);

            }

            return sides;
        }

        /// <summary>
        /// Returns false as soon as one side is both still locked and absent from dirs. Duplicates
        /// in dirs change nothing.
        /// </summary>
        private bool AllButThisAreBroken(List<Direction> dirs)
        {
            foreach (var sideState in _sideUnlockStates)
            {
                if (!sideState.Value && !dirs.Contains(sideState.Key))
                {
                    return false;
                }
            }

            return true;
        }
        
        public void UnlockSide(Direction dir)
        {
            _sideUnlockStates[dir] = true;
        }

        /// <summary>
        /// Replays every stored side state, so a visual created after some sides were opened starts
        /// with them shown open.
        /// </summary>
        public override void OnVisualCreated()
        {
            var linker = GameObject.GetComponent<BonusBoxLinker>();
            linker.Initialize();
            foreach (var sideState in _sideUnlockStates)
            {
                linker.SetState(sideState.Key, sideState.Value);
            }

         

        
        }
    }
}
