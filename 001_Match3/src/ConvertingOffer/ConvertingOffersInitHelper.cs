/*
 * Builds a ConvertingOffersContainer in code: it assembles a config and three offer templates,
 * then serializes them as JSON into the container's entry string. Durations and cooldowns are
 * TimeSpan totals cast to int seconds.
 */
using System;
using System.Collections.Generic;
using Welrafen.Helpers.JSON;
using Welrafen.MCMU.GD;
using Newtonsoft.Json;

namespace ConvertingOffer {
public static class ConvertingOffersInitHelper {
    public static ConvertingOffersContainer GetContainer() {
        var gd = new ConvertingOffersContainer();

        var entry = new ConvertingOffersContainerEntry();
        entry.Config = GetConfig();
        entry.ConvertingOfferTemplates = GetTemplates().ToArray();
        // Formatting.None writes compact JSON; the container keeps only this string, not the
        // objects.
        gd.entry = JsonHelper.SerializeToString(entry, Formatting.None);

        return gd;
    }

    private static ConvertingOffersConfig GetConfig() {
        // The paying-user window is 30 days, or 2592000 seconds; below level index 12, town-enter
        // spawning is skipped until the starter pack is passed.
        return new ConvertingOffersConfig() {
            minLvlForStarterPackSpecialTrigger = 12,
            secondsFromLastPayment = (int)new TimeSpan(30, 0, 0, 0).TotalSeconds
        };
    }

    private static List<ConvertingOfferTemplate> GetTemplates() {
        var list = new List<ConvertingOfferTemplate>();

        var t = new ConvertingOfferTemplate();
        // The starter pack lasts 2 days (172800 s); its 1-day IfBought value is the cooldown
        // ConvertingOfferState applies after it ends, whether it was bought or not.
        t.durationSeconds = (int)new TimeSpan(2, 0, 0, 0).TotalSeconds;
        t.headerKey = "popup.converting.offer.starter_pack";
        t.id = "converting_offer.starter_pack";
        t.inAppTemplateId = "convertingStarter2";
        t.oldInAppTemplateId = "convertingOldPrice2";
        t.salePercent = 60;
        t.isStarterPack = true;
        t.isForPaying = false;
        t.secondsFromPrevOffer_IfBought = (int)new TimeSpan(1, 0, 0, 0).TotalSeconds;
        t.secondsFromPrevOffer_IfTimedOut = (int)new TimeSpan(1, 0, 0, 0).TotalSeconds;
        list.Add(t);

        // The two tournament templates differ in isForPaying; GetNextOffer takes the first
        // non-starter template with isForPaying set, which here is the paying one.
        t = new ConvertingOfferTemplate();
        t.durationSeconds = (int)new TimeSpan(1, 0, 0, 0).TotalSeconds;
        t.headerKey = "popup.converting.tournament";
        t.id = "converting_offer.tournament_paying";
        t.inAppTemplateId = "tournamentPaying";
        t.oldInAppTemplateId = "convertingOldPrice3";
        t.salePercent = 50;
        t.isStarterPack = false;
        t.isForPaying = true;
        // The next offer waits 14 days (1209600 s) after a purchase and 7 days (604800 s) after a
        // timeout.
        t.secondsFromPrevOffer_IfBought = (int)new TimeSpan(14, 0, 0, 0).TotalSeconds;
        t.secondsFromPrevOffer_IfTimedOut = (int)new TimeSpan(7, 0, 0, 0).TotalSeconds;
        list.Add(t);

        t = new ConvertingOfferTemplate();
        t.durationSeconds = (int)new TimeSpan(1, 0, 0, 0).TotalSeconds;
        t.headerKey = "popup.converting.tournament";
        t.id = "converting_offer.tournament_non_paying";
        t.inAppTemplateId = "tournamentNonPaying";
        t.oldInAppTemplateId = "convertingOldPrice2";
        t.salePercent = 80;
        t.isStarterPack = false;
        t.isForPaying = false;
        t.secondsFromPrevOffer_IfBought = (int)new TimeSpan(14, 0, 0, 0).TotalSeconds;
        t.secondsFromPrevOffer_IfTimedOut = (int)new TimeSpan(7, 0, 0, 0).TotalSeconds;
        list.Add(t);

        return list;
    }
}
}
