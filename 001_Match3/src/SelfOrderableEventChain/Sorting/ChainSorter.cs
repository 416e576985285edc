/*
 * Orders chain entries by each entry's position in an OrderTable. LessFunc is passed as the
 * less-than comparison to the SortBy extension, and the result is copied into a new list.
 */
using System.Collections.Generic;
using Weldavo.Core.Extensions;

namespace SelfOrderableEventChain.Sorting
{
    public class ChainSorter
    {
        private readonly Table.OrderTable _orderTable;

        public ChainSorter(Table.OrderTable orderTable)
        {
            _orderTable = orderTable;
        }

        public List<Entries.ChainEntryBase> Sort(Chain.UnsortedChain chain)
        {
            return chain.List.SortBy(LessFunc).ToList();
        }

        public List<Entries.ChainEntryBase> Sort(List<Entries.ChainEntryBase> list)
        {
            return list.SortBy(LessFunc).ToList();
        }

        /// <summary>
        /// A lower table index sorts first; ids missing from the table get int.MaxValue, so they
        /// fall behind every listed id.
        /// </summary>
        private bool LessFunc(Entries.ChainEntryBase entry1, Entries.ChainEntryBase entry2)
        {
            var orderFirst = _orderTable.GetOrder(entry1.Id);
            var orderSecond = _orderTable.GetOrder(entry2.Id);

            return orderFirst < orderSecond;
        }
    }
}
