/*
 * Game-data template that holds the converting-offer setup as one serialized string;
 * ConvertingOffersContainerEntry is the shape of that string, pairing the config with the template
 * array. Both validation methods do nothing.
 */
using Welrafen.MCMU.GD;
using System;

namespace ConvertingOffer
{
    [Serializable]
    public class ConvertingOffersContainer : GameDataTemplateBase
    {
        public string entry;

        public override void ValidateSelf()
        {
            
        }

        public override void ValidateReferences(GameData gameData)
        {
            
        }
    }
    
    [Serializable]
    public class ConvertingOffersContainerEntry
    {
        public ConvertingOffersConfig Config;
        public ConvertingOfferTemplate[] ConvertingOfferTemplates;
    }
}
