/*
 * Holds one reference counter per transient chip state and exposes each counter both as a field
 * and through the ChipState enum. Because each state is a counter, every Add must be balanced by a
 * Remove or the state stays active.
 */
using System;
using Weldavo.Core.Collections;
using Any = Weldavo.Core.Extensions.LinqExtensions;

namespace Match3
{
    public class ChipStatesStruct
    {
        // положить стейт сюд, а в чипе прописать проверки для любого нужного состояния -> потом другие модели при генерации это смогут видеть

        public ChipDynamicState GetStateObjectByType(ChipState state)
        {
            // Unlisted enum values throw, so a new ChipState member needs both a case here and a
            // field below.
            switch (state) {
                case ChipState.FALLING:
                    return Falling;
                case ChipState.BORNING:
                    return Borning;
                case ChipState.SWAPING:
                    return Swaping;
                case ChipState.FREEZED:
                    return Freezed;
                case ChipState.PROTECTED_FROM_HIT:
                    return ProtectedFromHit;
                case ChipState.PROTECTED_FROM_HIT_BY_NEIGHBOUR:
                    return ProtectedFromHitByNeighbour;
                case ChipState.END_FALL:
                    return EndFall;
                case ChipState.PROTECTED_FROM_HIT_BY_BONUS:
                    return ProtectedFromHitByBonus;
            }
            throw new Exception("Uknown chip state: " + state);
        }

        /// <summary>
        /// Chip's checks read these counters: ProtectedFromHit blocks hits and swaps, while the
        /// ByNeighbour and ByBonus variants filter only specific hit reasons.
        /// </summary>
        public readonly ChipDynamicState Falling = new ChipDynamicState();
        public readonly ChipDynamicState Borning = new ChipDynamicState();
        public readonly ChipDynamicState Swaping = new ChipDynamicState();
        public readonly ChipDynamicState Freezed = new ChipDynamicState();
        public readonly ChipDynamicState ProtectedFromHit = new ChipDynamicState();
        public readonly ChipDynamicState ProtectedFromHitByNeighbour = new ChipDynamicState();
        public readonly ChipDynamicState ProtectedFromHitByBonus = new ChipDynamicState();
        public readonly ChipDynamicState EndFall = new ChipDynamicState();
    }
}
