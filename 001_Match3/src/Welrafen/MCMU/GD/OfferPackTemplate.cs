/*
 * Game data template for an offer pack: name, in-app template id, duration, minimum real spend, an
 * auto-open flag, and trigger and requirement lists read through their own JSON converters.
 * Self-validation needs a non-empty name and non-null lists and checks both numbers against
 * ranges. Reference validation checks that the in-app product exists.
 */
using System;
using System.Collections.Generic;
using Welrafen.Helpers.JSON;
using Newtonsoft.Json;
using UnityEngine;

namespace Welrafen.MCMU.GD
{
public class OfferPackTemplate : GameDataTemplateBase
{
    public readonly string Name;
    public readonly string InAppTemplateId;
    public readonly uint DurationSec;
    public readonly uint MinRealSpent;

    [JsonConverter(typeof(JsonCustomConverterListEnum<OfferTriggerType>))]
    public List<OfferTriggerType> Triggers = new List<OfferTriggerType>();

    [JsonConverter(typeof(JsonCustomConverterOfferRequirements))]
    public List<IGDRequirementBase> Requirements = new List<IGDRequirementBase>();

    public readonly bool AutoOpenOnActive;

    public OfferPackTemplate()
    {
    }

    public override void ValidateSelf()
    {
        ValidateStringNotEmpty(Name);
        ValidateNotNull(Triggers);
        ValidateNotNull(Requirements);

        // A zero duration fails here, and neither value may exceed Int32.MaxValue, so both fit in
        // an int.
        ValidateUIntInRange(DurationSec, 1, Int32.MaxValue);
        ValidateUIntInRange(MinRealSpent, 0, Int32.MaxValue);
    }

    public override void ValidateReferences(GameData gameData)
    {
        ValidateInAppProductExists(gameData, InAppTemplateId);
    }
}
}
