/*
 * Tracks the single active converting offer, decides when a new one may be spawned and when its
 * purchase window may be shown, and handles purchase results. SetGameSession must be called first,
 * because the session and config are not serialized and most entry points refuse to run without
 * them. Town entry drives spawning through ShouldOpenWindowOnTownEnter, which spawns an offer if
 * cooldowns allow and then reports whether the window may open. A purchase ends the offer, applies
 * rewards and saves progress. Expiry is detected lazily in IsOfferFinished, which flags the offer,
 * saves and sends a TIMEOUT event once.
 */
using System;
using LoadableContent.RegularOffer;
using LoadableContent.Tournament;
using Offers.ConvertingOffer;
using UI.ConvertingOffer;
using Analytics.Events;
using Analytics.Models;
using Weldavo.Core.Extensions;
using Welrafen.Managers.InApp.Data;
using Welrafen.MCMU.GD;
using Match3;
using UI;
using UnityEngine;
using Utils;

namespace ConvertingOffer {
[Serializable]
public class ConvertingOfferState {
    private const int TimeSinceTOInitRewardTaken = 7200; //sec; 2 hours

    /// <summary>
    /// Serialized with player progress; null when no offer has been spawned or when a spawn was
    /// skipped.
    /// </summary>
    public ActiveConvertingOffer curOffer_new; // active offer
    public bool isOfferWindowOpened;
    /// <summary>
    /// Once true, GetNextOffer returns nothing for non-paying users and the starter pack is never
    /// spawned again.
    /// </summary>
    public bool isStarterPackPassed;

    [NonSerialized]
    private GameSession gameSession; // non-owning ptr

    [NonSerialized]
    private ConvertingOffersConfig config;

    public void SetGameSession(GameSession gameSession) {
        this.gameSession = gameSession;
        // Config is read from game data; calling this again replaces both references.
        config = gameSession.GameData.GetConvertingOffersConfig();
    }

    /// <summary>
    /// Returns true only if a next template exists, any previous offer has finished and its
    /// cooldown has elapsed, and, for a non-starter next offer, the tournament check passes.
    /// </summary>
    public bool IsEnoughTimePassedFromPrevOffer() {
        if (!IsInited()) {
            Debug.LogError("CO !inited");
            return false;
        }

        var nextOffer = GetNextOffer();
        if (nextOffer == null) {
            return false;
        }

        if (curOffer_new != null) {
            // IsOfferFinished may mark the offer finished, save progress and send TIMEOUT as a
            // side effect.
            if (!IsOfferFinished(curOffer_new)) {
                return false;
            }

            int timeSec;
            var from = curOffer_new.startedAtSeconds;
            // A starter pack always uses its own IfBought cooldown, counted from its end; e.g. it
            // ended at T with 86400 s, so spawning resumes only after T+86400.
            if (IsStarterPack(curOffer_new.templateId)) {
                timeSec = GetTemplate(curOffer_new.templateId).secondsFromPrevOffer_IfBought;
                from = curOffer_new.finishedAtSeconds;
            }
            else {
                // Other offers use the next template's cooldown, counted from the start time; e.g.
                // a timed-out offer with a next cooldown of 604800 s needs now - start to exceed
                // 604800.
                timeSec = (curOffer_new.playerBoughtSomething
                        ? nextOffer.secondsFromPrevOffer_IfBought
                        : nextOffer.secondsFromPrevOffer_IfTimedOut)
                    ;
            }

            if (TimeMachine.NowUnixSeconds() - from <= timeSec) {
                return false;
            }
        }

        if (nextOffer.isStarterPack) {
            return true;
        }
        else {
            return IsEnoughTimePassed_Tournament();
        }
    }

    /// <summary>
    /// Walks tournament models in order: the first one without a taken init reward, or with a zero
    /// time, returns false, and the first whose reward is older than 7200 s returns true; no models
    /// gives false.
    /// </summary>
    private bool IsEnoughTimePassed_Tournament() {
        const int _TimeSinceTOInitRewardTaken = TimeSinceTOInitRewardTaken;
        var models = gameSession.ContentManager.GetModels<TournamentModel>();
        foreach (var tm in models) {
            if (!tm.InitRewardTaken || tm.InitRewardTakenAtSeconds == 0) {
                return false;
            }

            if (TimeMachine.NowUnixSeconds() - tm.InitRewardTakenAtSeconds > _TimeSinceTOInitRewardTaken) {
                return true;
            }
        }

        return false;
    }

    private bool IsPayingUser() {
        // Paying means a real-money spend within secondsFromLastPayment; with 2592000 s, a spend
        // 31 days ago no longer counts.
        return TimeMachine.NowUnixSeconds() - gameSession.PlayerProgress.PaymentsState.RealSpentDate <
               config.secondsFromLastPayment;
    }

    public void TrySpawnNewOfferOnTownEnter() {
        if (!IsInited()) {
            Debug.LogError("CO !inited");
            return;
        }

        // Below the level threshold nothing spawns until the starter pack has been passed.
        if (!isStarterPackPassed && gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex <
            config.minLvlForStarterPackSpecialTrigger) {
            return;
        }

        TrySpawnNewOffer();
    }

    private void TrySpawnNewOffer() {
        if (!IsInited()) {
            Debug.LogError("CO !inited");
            return;
        }

        if (!IsEnoughTimePassedFromPrevOffer()) {
            return;
        }

        // Paying users skip the starter pack permanently.
        if (IsPayingUser() && !isStarterPackPassed) {
            isStarterPackPassed = true;
        }

        // Only the starter pack is spawned here; once it is passed, this method runs just the
        // cooldown check.
        if (!isStarterPackPassed) {
            var template = gameSession.GameData.GetAllConvertingOfferTemplates().FirstOrDefault(a => a.isStarterPack);
            if (template == null) {
                return;
            }

            curOffer_new = InitOffer(template);

            // If a regular offer model exists, the starter pack is created only long enough to
            // report SKIPPED, since SendAnalyticsEvent needs curOffer_new, and is then dropped.
            var rofr = gameSession.ContentManager.GetModel<RegularOfferModel>();
            if (rofr == null) {
                SendAnalyticsEvent("CREATE");
            }
            else {
                SendAnalyticsEvent("SKIPPED");
                curOffer_new = null;
            }

            // Marked passed even when skipped, so the starter pack is offered at most once; in
            // that case the STARTED event carries a null offer.
            isStarterPackPassed = true;
            isOfferWindowOpened = false;
            gameSession.PlayerProgress.SavePlayerProgress();

            Events.UIEvents.UIEventManager.OnEvent(
                new ConvertingOfferEvent(ConvertingOfferEvent.STARTED, curOffer_new));
        }
    }

    private bool CanOpenWindowByChain() {
        if (!IsInited()) {
            Debug.LogError("CO !inited");
            return false;
        }

        if (isOfferWindowOpened || !HaveActiveOffer() || !InAppsPresented(curOffer_new.templateId)) {
            return false;
        }

        return true;
    }

    public void TryOpenWindow(bool isAutoOpen = false, bool checkAnyWindowOpened = false) {
        if (!IsInited()) {
            Debug.LogError("CO !inited");
            return;
        }

        // Blocked while a match-3 core instance exists, on an auto-open after the window was
        // already opened, with no active offer, or, when asked, while other UI is visible.
        if (M3Core.HaveInstance || (isAutoOpen && isOfferWindowOpened) || !HaveActiveOffer() ||
            checkAnyWindowOpened && UiManager.IsAnyVisibleUIIncludeIAlwaysVisibleExceptHud()) {
            return;
        }

        if (!InAppsPresented(curOffer_new.templateId)) {
            // Only a manual open tells the player that store products are missing.
            if (!isAutoOpen) {
                gameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
            }

            return;
        }

        OpenWindow(isAutoOpen);
    }

    /// <summary>
    /// Performs none of the checks that TryOpenWindow makes.
    /// </summary>
    public void OpenWindow(bool isAutoOpen) {
        UiManager.GetOrCreateUi<ConvertingOfferUI>(gameSession)
            .Initialize(curOffer_new)
            .ShowWindow();

        SendAnalyticsEvent(isAutoOpen ? "FORCE_SHOW" : "ICON_CLICK");
    }

    public void SendAnalyticsEvent(string action) {
        if (curOffer_new == null) {
            return;
        }

        var t = GetTemplate(curOffer_new.templateId);
        OfferEvent ev = new OfferEvent(
            new OfferAnalyticsModel(
                t.id,
                (int)gameSession.GameData.GetInAppProductTemplate(t.inAppTemplateId).Price
            ),
            action,
            gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex + 1,
            "",
            0
        );
        gameSession.BGSEventDispatcher.DispatchEvent(ev);
    }

    private ActiveConvertingOffer InitOffer(ConvertingOfferTemplate template) {
        var newOffer = new ActiveConvertingOffer {
            templateId = template.id,
            startedAtSeconds = TimeMachine.NowUnixSeconds()
        };
        // For example, a starter pack started at S ends at S+172800.
        newOffer.finishedAtSeconds = newOffer.startedAtSeconds + template.durationSeconds;
        newOffer.offerFinished = false;
        return newOffer;
    }

    private bool IsOfferFinished(ActiveConvertingOffer offer) {
        if (!IsInited()) {
            Debug.LogError("CO !inited");
            return false;
        }

        if (offer == null) {
            return true;
        }

        var template = GetTemplate(offer.templateId);
        // The check is strictly after the end time, so at exactly finishedAtSeconds the offer
        // still counts as running.
        if (TimeMachine.NowUnixSeconds() > offer.finishedAtSeconds) {
            // The flag makes the save and the TIMEOUT event happen once per offer.
            if (!offer.offerFinished) {
                offer.offerFinished = true;
                gameSession.PlayerProgress.SavePlayerProgress();

                SendAnalyticsEvent("TIMEOUT");
            }

            return true;
        }

        return false;
    }

    public bool HaveActiveOffer() {
        if (!IsInited()) {
            Debug.LogError("CO !inited");
            return false;
        }

        return curOffer_new != null && !IsOfferFinished(curOffer_new);
    }

    public ConvertingOfferTemplate GetTemplate(string id) {
        return gameSession.GameData.GetAllConvertingOfferTemplates().FirstOrDefault(a => a.id == id);
    }

    public void OnOfferPurchased(string coId) {
        if (!IsInited()) {
            Debug.LogError("CO !inited");
            return;
        }

        // Purchases for other templates are ignored.
        if (curOffer_new == null || curOffer_new.templateId != coId) {
            return;
        }

        SendAnalyticsEvent("SUCCESS");

        var inAppTemplate = gameSession.GameData.GetInAppProductTemplate(GetTemplate(coId).inAppTemplateId);
        RewardHelper.ApplyRewards(gameSession.PlayerProgress, gameSession, inAppTemplate.Rewards, 0,
            "starting_pack");

        // Ending the offer now moves the start of the starter-pack cooldown to the purchase time.
        curOffer_new.finishedAtSeconds = TimeMachine.NowUnixSeconds();
        curOffer_new.playerBoughtSomething = true;
        curOffer_new.offerFinished = true;
        gameSession.PlayerProgress.SavePlayerProgress();
        Events.UIEvents.UIEventManager.OnEvent(
            new ConvertingOfferEvent(ConvertingOfferEvent.FINISHED, curOffer_new));
    }

    public void OnAnySuccessPurchase() {
        if (!IsInited()) {
            return;
        }

        if (curOffer_new != null) {
            // Any purchase switches the next spawn to the IfBought cooldown.
            curOffer_new.playerBoughtSomething = true;
        }
    }

    /// <summary>
    /// True only if both the sale product and the old-price product exist in game data and in the
    /// in-app manager.
    /// </summary>
    public bool InAppsPresented(string offerId) {
        var cot = GetTemplate(offerId);
        if (cot == null) {
            return false;
        }

        var t1 = gameSession.GameData.GetInAppProductTemplate(cot.inAppTemplateId);
        var t2 = gameSession.GameData.GetInAppProductTemplate(cot.oldInAppTemplateId);
        if (t1 == null || t2 == null) {
            return false;
        }

        var p = gameSession.InAppGameManager.GetProductById(t1.AppPID);
        var op = gameSession.InAppGameManager.GetProductById(t2.AppPID);
        if (p == null || op == null) {
            return false;
        }

        return true;
    }

    private bool IsInited() {
        return gameSession != null && config != null;
    }

    public bool ShouldOpenWindowOnTownEnter() {
        // Spawning must run first so that a just-created offer can be reported as openable.
        TrySpawnNewOfferOnTownEnter();
        if (CanOpenWindowByChain()) {
            return true;
        }

        return false;
    }

    private bool IsStarterPack(string templateId) {
        var t = GetTemplate(templateId);
        return t != null && t.isStarterPack;
    }

    /// <summary>
    /// Paying users get the first non-starter template meant for paying users; others get the
    /// starter pack until it is passed, then nothing.
    /// </summary>
    private ConvertingOfferTemplate GetNextOffer() {
        if (IsPayingUser()) {
            return gameSession.GameData.GetAllConvertingOfferTemplates()
                .FirstOrDefault(a => !a.isStarterPack && a.isForPaying);
        }
        else {
            if (isStarterPackPassed) {
                return null;
            }

            return gameSession.GameData.GetAllConvertingOfferTemplates().FirstOrDefault(a => a.isStarterPack);
        }
    }
}

[Serializable]
public class ActiveConvertingOffer {
    public string templateId;
    public long startedAtSeconds;
    public long finishedAtSeconds;
    public bool playerBoughtSomething;
    public bool offerFinished;

    public string tournamentId;

    /// <summary>
    /// Has no side effects, unlike IsOfferFinished; true only before finishedAtSeconds and while
    /// the offer is not flagged finished.
    /// </summary>
    public bool IsActive => !offerFinished && TimeMachine.NowUnixSeconds() < finishedAtSeconds;
}
}
