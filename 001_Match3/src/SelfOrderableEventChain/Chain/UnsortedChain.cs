/*
 * Collects chain entries with no ordering, skipping any entry whose Id is already present.
 */
using System.Collections.Generic;
using SelfOrderableEventChain.Entries;

namespace SelfOrderableEventChain.Chain
{
    public class UnsortedChain
    {
        public readonly List<ChainEntryBase> List;

        public UnsortedChain()
        {
            List = new List<ChainEntryBase>();
        }
        
        public void Add(ChainEntryBase entry)
        {
            var exist = List.Exists(inner => inner.Id == entry.Id);
            if (!exist)
            {
                this.List.Add(entry);
            }
        }

        public void Clear()
        {
            List.Clear();
        }
    }
}
