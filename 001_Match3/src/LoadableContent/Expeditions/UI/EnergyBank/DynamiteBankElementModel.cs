/*
 * Serializable count and price for one dynamite offer. OnBuy is excluded from serialization and is
 * assigned at runtime by DynamiteBankUI.
 */
using System;

namespace LoadableContent.Expeditions.UI.EnergyBank
{
    [Serializable]
    public class DynamiteBankElementModel
    {
        public int Count;
        public int Price;
        [NonSerialized]
        public Action OnBuy;

        public DynamiteBankElementModel()
        {
        }

        public DynamiteBankElementModel(int count, int price)
        {
            Count = count;
            Price = price;
        }
    }
}
