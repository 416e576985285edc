/*
 * Builds the ordered table of chip target selectors that this petard selector passes to
 * PetardTargetSelectorBase. The constructor runs the base Initialize. GetFiltersForTask returns a
 * fixed list of TargetSelector entries, each made of a label, a chip predicate and a sorter. The
 * list starts with predicates combined with locksDrop. It then has the time bomb and the penguin
 * pairs, predicates combined with isUnderPenguin, and single predicates, and it ends with isAny.
 * InitSpecialTargetSelectorsForTask is overridden with an empty body.
 */
namespace Match3
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Sealed, so this table is final for this task. Every other task in this document has its own
    /// subclass with its own GetFiltersForTask.
    /// </summary>
    public sealed class PetardTargetSelector_RemoveHourGlass : PetardTargetSelectorBase
    {
        /// <summary>
        /// Calls the base Initialize as its only step. Every petard selector in this document does
        /// the same, so a new subclass follows the same pattern.
        /// </summary>
        public PetardTargetSelector_RemoveHourGlass()
        {
            Initialize();
        }

        /// <summary>
        /// Builds a new list of 33 entries on each call. The first argument of each TargetSelector
        /// is a label typed by hand to match the predicates after it, and nothing in the code ties
        /// the two together, so an entry's label must be edited whenever its predicates change.
        /// Single predicates are passed directly. Pairs are wrapped in AggregateConditions over a
        /// Func&lt;Chip, bool&gt; array.
        /// </summary>
        protected override List<TargetSelector> GetFiltersForTask()
        {
            // Every entry uses Shuffle. Stone, glass, block, gum and metal spider web entries pass
            // Shuffle as the first argument of AggregateSorters, paired with the matching
            // OrderByDescending…Level sorter. The time bomb is paired the same way with
            // OrderByTimebombTimer. Wax and the remaining kinds use Shuffle alone. Add move
            // differs by entry: with isUnderPenguin it is only shuffled, and alone it is also
            // ordered by OrderByDescendingAddmoveLevel. So changing a kind's sorter means editing
            // each of its entries.
            return new List<TargetSelector>()
            {
                new TargetSelector("isAnySpiderWeb, locksDrop",  AggregateConditions(new Func<Chip, bool>[] { isAnySpiderWeb, locksDrop }),                         Shuffle),
                new TargetSelector("isStone, locksDrop",         AggregateConditions(new Func<Chip, bool>[] { isStone, locksDrop }),                                 AggregateSorters(Shuffle, OrderByDescendingStoneLevel)),
                new TargetSelector("isGlass, locksDrop",         AggregateConditions(new Func<Chip, bool>[] { isGlass, locksDrop }),                                 AggregateSorters(Shuffle, OrderByDescendingGlassLevel)),
                new TargetSelector("isBlock, locksDrop",         AggregateConditions(new Func<Chip, bool>[] { isBlock, locksDrop }),                                 AggregateSorters(Shuffle, OrderByDescendingBlockLevel)),
                new TargetSelector("isWax_level2, locksDrop",    AggregateConditions(new Func<Chip, bool>[] { isWax_level2, locksDrop }),                            Shuffle),
                new TargetSelector("isWax_level1, locksDrop",    AggregateConditions(new Func<Chip, bool>[] { isWax_level1, locksDrop }),                            Shuffle),
                new TargetSelector("isTimeBomb",                 isTimeBomb,                                                                                         AggregateSorters(Shuffle, OrderByTimebombTimer)),
                new TargetSelector("isPenguin, isBlock",         AggregateConditions(new Func<Chip, bool>[] { isPenguin, isBlock }),                                 AggregateSorters(Shuffle, OrderByDescendingBlockLevel)),
                new TargetSelector("isPenguin, isGlass",         AggregateConditions(new Func<Chip, bool>[] { isPenguin, isGlass }),                                 AggregateSorters(Shuffle, OrderByDescendingGlassLevel)),
                new TargetSelector("isSimpleColorChip, isUnderPenguin", AggregateConditions(new Func<Chip, bool>[] { isSimpleColorChip, isUnderPenguin }),           Shuffle),
                new TargetSelector("isMetalSpiderWeb, isUnderPenguin", AggregateConditions(new Func<Chip, bool>[] { isMetalSpiderWeb, isUnderPenguin }),             AggregateSorters(Shuffle, OrderByDescendingMetalSpiderLevel)),
                new TargetSelector("isSimpleSpiderWeb, isUnderPenguin", AggregateConditions(new Func<Chip, bool>[] { isSimpleSpiderWeb, isUnderPenguin }),           Shuffle),
                new TargetSelector("isWax_level2, isUnderPenguin", AggregateConditions(new Func<Chip, bool>[] { isWax_level2, isUnderPenguin }),                       Shuffle),
                new TargetSelector("isWax_level1, isUnderPenguin", AggregateConditions(new Func<Chip, bool>[] { isWax_level1, isUnderPenguin }),                       Shuffle),
                new TargetSelector("isBlack, isUnderPenguin",    AggregateConditions(new Func<Chip, bool>[] { isBlack, isUnderPenguin }),                            Shuffle),
                new TargetSelector("isStone, isUnderPenguin",    AggregateConditions(new Func<Chip, bool>[] { isStone, isUnderPenguin }),                            AggregateSorters(Shuffle, OrderByDescendingStoneLevel)),
                new TargetSelector("isGlass, isUnderPenguin",    AggregateConditions(new Func<Chip, bool>[] { isGlass, isUnderPenguin }),                            AggregateSorters(Shuffle, OrderByDescendingGlassLevel)),
                new TargetSelector("isCogwheel, isUnderPenguin", AggregateConditions(new Func<Chip, bool>[] { isCogwheel, isUnderPenguin }),                         Shuffle),

                new TargetSelector("isAddMove, isUnderPenguin",  AggregateConditions(new Func<Chip, bool>[] { isAddMove, isUnderPenguin }),                          Shuffle),
                new TargetSelector("isBlock, isUnderPenguin",    AggregateConditions(new Func<Chip, bool>[] { isBlock, isUnderPenguin }),                            AggregateSorters(Shuffle, OrderByDescendingBlockLevel)),
                new TargetSelector("isGum, isUnderPenguin",      AggregateConditions(new Func<Chip, bool>[] { isGum, isUnderPenguin }),                              AggregateSorters(Shuffle, OrderByDescendingGumLevel)),
                new TargetSelector("isMetalSpiderWeb",           isMetalSpiderWeb,                                                                                   AggregateSorters(Shuffle, OrderByDescendingMetalSpiderLevel)),
                new TargetSelector("isSimpleSpiderWeb",          isSimpleSpiderWeb,                                                                                  Shuffle),
                new TargetSelector("isWax_level2",               isWax_level2,                                                                                       Shuffle),
                new TargetSelector("isWax_level1",               isWax_level1,                                                                                       Shuffle),
                new TargetSelector("isBlock",                    isBlock,                                                                                            AggregateSorters(Shuffle, OrderByDescendingBlockLevel)),
                new TargetSelector("isGum",                      isGum,                                                                                              AggregateSorters(Shuffle, OrderByDescendingGumLevel)),
                new TargetSelector("isGlass",                    isGlass,                                                                                            AggregateSorters(Shuffle, OrderByDescendingGlassLevel)),
                new TargetSelector("isBlack",                    isBlack,                                                                                            Shuffle),
                new TargetSelector("isStone",                    isStone,                                                                                            AggregateSorters(Shuffle, OrderByDescendingStoneLevel)),
                new TargetSelector("isCogwheel",                 isCogwheel,                                                                                         Shuffle),
                new TargetSelector("isAddMove",                  isAddMove,                                                                                          AggregateSorters(Shuffle, OrderByDescendingAddmoveLevel)),
                new TargetSelector("isAny",                      isAny,                                                                                              Shuffle)
            };
        }

        /// <summary>
        /// Empty body, so this task adds nothing at the base class's special-selector step.
        /// </summary>
        protected override void InitSpecialTargetSelectorsForTask() { }
    }
}
