/*
 * Holds the configured entry order and per-entry config data, built from the chain config list
 * after dropping elements whose entry id is 0.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SelfOrderableEventChain.Table
{
    public class OrderTable
    {
        private Dictionary<ChainEntryId, Configs.ChainConfig.ChainElement> _selfOrderableEventChainEntries;
        private List<ChainEntryId> _idList;

        public OrderTable(List<Configs.ChainConfig.ChainElement> list)
        {
            list = list.Where(entry => entry.Entry != 0).ToList();
            _idList = list.Select(entry => entry.Entry).ToList();
            // ToDictionary throws on a duplicate id, so each non-zero id may appear only once in
            // the config list.
            _selfOrderableEventChainEntries = list.ToDictionary(i => i.Entry, i => i);
        }

        public int GetOrder(ChainEntryId id)
        {
            // The position in the filtered list is the order; e.g. ids [X, Y] give X order 0 and Y
            // order 1.
            var index = _idList.IndexOf(id);
            if (index != -1)
                return index;

            Debug.LogErrorFormat("OrderTable doesn`t contain entry with Id = {0}", id);
            return int.MaxValue;
        }

        /// <summary>
        /// An id missing from the config gets a new default element on each call, with HideLoader
        /// true and PostLoader false; this element is not stored.
        /// </summary>
        public Configs.ChainConfig.ChainElement GetData(ChainEntryId id)
        {
            if (!_selfOrderableEventChainEntries.ContainsKey(id))
            {
                Debug.Log(string.Format("Fallback event chain entry for {0}", id));
                return new Configs.ChainConfig.ChainElement(){Entry = id, HideLoader = true, PostLoader = false};
            }

            return _selfOrderableEventChainEntries[id];
        }
    }
}
