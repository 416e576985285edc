/*
 * Flat set of flags and values describing what the chip's current models contribute. The models'
 * add and remove hooks write them, so checks can read them without scanning the model stack.
 */
using Weldavo.Core.Collections;
using Weldavo.Core.Extensions;
using Sirenix.OdinInspector;
using UnityEngine;

namespace Match3
{
    public class ChipProperties
    {
        /// <summary>
        /// -1 means no color, and any value of 0 or more counts as colored.
        /// </summary>
        public bool HasColor { get { return MatchingValue > -1; } }

        public int MatchingValue = -1;
        public bool IsSimpleColorChip;
        public bool HasArrow;
        public bool HasGum;
        public bool HasTornado;
        public bool HasWax;
        public bool HasBlock;
        public bool HasMagicBall;
        public bool HasPetard;
        public bool HasCogWheel;
        public bool HasAddMoves;
        public bool IsBlack;
        public bool IsLicorice;
        public bool IsLicoriceStatic;
        public bool HasSimpleSpiderWeb;
        public bool HasSpider;
        public bool HasIngredientBee;
        public bool HasMetalSpiderWeb;
        public bool HasGlass;
        public bool HasMultiLevelGlass;
        public bool HasHoney;
        public bool HasDough;
        public bool HasIngredientPenguin;
        public bool IsStone;
        public bool IsChocolate;
        public bool HasCookie;
        public bool HasFlowerbed;
        public bool HasGumJar;
        public int DonutBoxType;
        public bool HasDonutBox { get { return Common.IsDonutBox(DonutBoxType); } }
        public bool IsJar;

        public ChipModelTimeBomb ModelTimeBomb;
        /// <summary>
        /// Derived from the stored model reference rather than kept as a separate flag, so clearing
        /// ModelTimeBomb clears it too.
        /// </summary>
        public bool IsTimeBomb { get { return ModelTimeBomb != null; } }

        public BonusType BonusType;

        public bool IsClockRoot;
        public bool IsClockChild;
        /// <summary>
        /// True for either part of a clock, the root or a child.
        /// </summary>
        public bool IsClock { get { return IsClockRoot || IsClockChild; } }
    }
}
