/*
 * Serializable data for bank offers. Each entry holds both plain and promo amounts, price text, an
 * icon id and product identifiers. BankModel groups the entries into the ordered list that the
 * bank window maps onto its slots by index.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;
using Weldavo.Core.Helpers;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.InApp;
using UnityEngine;

namespace UI.Bank
{
    [Serializable]
    public class BankElementModel
    {
        public bool IsPromo;
        public int CrossedValue;
        public int NewValue;
        public int Value;
        public string PriceText;
        public string IconId;
        public string ProductId;
        public string InappTemplateId;
        public BankOfferType OfferType = BankOfferType.None;

        /// <summary>
        /// Returns NewValue when IsPromo is set and Value otherwise; CrossedValue is never
        /// returned. For example, IsPromo true, NewValue 120 and Value 100 give 120.
        /// </summary>
        public int GetValue()
        {
            if (IsPromo)
            {
                return NewValue;
            }

            return Value;
        }
        
        public override string ToString()
        {
            return $"ProductId {ProductId}, InappTemplateId {InappTemplateId}, IconId {IconId}, OfferType {OfferType}, value {GetValue()}, isPromo {IsPromo}";
        }
    }

    [Serializable]
    public class BankModel
    {
        public List<BankElementModel> Elements;
    }
}
