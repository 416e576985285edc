/*
 * Serializable data for an offer window: the bank entries to show, plus an optional background
 * sprite and its scale, which defaults to one.
 */
using System;
using UnityEngine;

namespace UI.Bank.OfferUI
{
    [Serializable]
    public class OfferModel
    {
        public BankModel BankModel;
        public Sprite BackgroundImage;
        public Vector2 BackgroundImageScale = Vector2.one;

        public OfferModel(BankModel bankModel)
        {
            BankModel = bankModel;
        }
    }
}
