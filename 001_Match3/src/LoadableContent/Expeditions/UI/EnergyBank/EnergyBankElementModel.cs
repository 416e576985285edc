/*
 * Serializable count and price for one energy offer. OnBuy is excluded from serialization and is
 * assigned at runtime by EnergyBankUI.
 */
using System;

namespace LoadableContent.Expeditions.UI.EnergyBank
{
    [Serializable]
    public class EnergyBankElementModel
    {
        public int Count;
        public int Price;
        [NonSerialized]
        public Action OnBuy;

        public EnergyBankElementModel()
        {
        }

        public EnergyBankElementModel(int count, int price)
        {
            Count = count;
            Price = price;
        }
    }
}
