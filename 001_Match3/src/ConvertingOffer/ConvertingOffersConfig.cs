/*
 * Serializable settings and per-offer templates read by ConvertingOfferState: a payment-recency
 * window, a starter-pack level threshold, and for each offer its duration, in-app product ids,
 * flags and cooldowns in seconds.
 */
using System;
using UnityEngine;

namespace ConvertingOffer {
[Serializable]
public class ConvertingOffersConfig {
    public int secondsFromLastPayment;
    public int minLvlForStarterPackSpecialTrigger;
}

[Serializable]
public class ConvertingOfferTemplate {
    public string id;
    public int durationSeconds;
    public int salePercent;

    public string inAppTemplateId;
    public string oldInAppTemplateId;

    public string headerKey;

    public bool isStarterPack;
    public bool isForPaying;
    public int secondsFromPrevOffer_IfBought;
    public int secondsFromPrevOffer_IfTimedOut;
}
}
