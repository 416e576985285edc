/*
 * Builds the list of scenes, tutorials, rewards and offers that run at four points of play: the
 * welcome scene, the end of a match-3 level, entering the town, and an expedition. Each public
 * method reads player progress and content models from the GameSession and appends the entries
 * whose conditions hold, in a fixed order. Puzzle, story and expedition models get the chain with
 * an EventChainAggregateState and add their own entries. IsPreviousWorld is shared by the welcome
 * and match-3 paths. TryAddPremiumPromoWindow and FromExpedition write to the session's
 * EventChainManager.EventsChain rather than to a chain argument.
 */
using Weldavo.Core.Singleton;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.FortuneWheel;
using LoadableContent.Cryptex;
using LoadableContent.Confectum;
using LoadableContent.Expeditions;
using LoadableContent.MagicPouch;
using LoadableContent.RegularOffer;
using LoadableContent.Story;
using LoadableContent.Tournament;
using LoadableContent.Puzzle.Logic;
using SelfOrderableEventChain.Chain;
using SelfOrderableEventChain.Entries;
using SelfOrderableEventChain.Entries.Confectum;
using SelfOrderableEventChain.Entries.Cryptex;
using SelfOrderableEventChain.Entries.MagicPouch;
using Town.Management;
using UnityEngine;

public static class EventChainAggregator
{
    /// <summary>
    /// Tells content models which point of play they are adding entries for. FromMatch3 gives the
    /// puzzle model Match3Win or Match3Lose and then Match3Any, so the puzzle model gets two calls
    /// for each finished saga level.
    /// </summary>
    public enum EventChainAggregateState
    {
        Welcome,
        Town,
        Match3Win,
        Match3Lose,
        Match3Any
    }

    /// <summary>
    /// Exactly one welcome scene entry is added. The initial-tutorial scene comes first in
    /// priority. Next is the previous-world scene, used when the player is behind a world or the
    /// current comics are unfinished. Otherwise the normal scene is added, with a possible premium
    /// promo. Puzzle and expedition entries follow in every branch.
    /// </summary>
    public static void FromWelcome(UnsortedChain chain, GameSession session)
    {
        if (session.PlayerProgress.NeedInitialTutorial())
        {
            chain.Add(new WelcomeSceneInitial());
        }
        else if (IsPreviousWorld(session) || !session.PlayerProgress.ComicsState.CurrentComicsCompleted)
        {
            chain.Add(new WelcomeScenePrevious());
        }
        else
        {
            chain.Add(new WelcomeSceneNormal());
            TryAddPremiumPromoWindow(session);
        }

        var puzzleModel = session.ContentManager.GetModel<PuzzleModel>();
        puzzleModel?.OnChainAggregate(EventChainAggregateState.Welcome, chain);

        var expeditionModel = session.ContentManager.GetModel<ExpeditionModel>();
        // chain.Add is passed as a callback, so the expedition model appends straight into this
        // chain.
        expeditionModel?.AddEntriesToEventChain(
            EventChainAggregateState.Welcome, chain.Add, false);
    }

    /// <summary>
    /// Adds the premium offer to the session's EventChainManager.EventsChain, not to the chain
    /// being built, whenever the premium manager asks for the promo window.
    /// </summary>
    private static void TryAddPremiumPromoWindow(GameSession gameSession)
    {
        if (gameSession.PremiumManager.NeedShowPromoWindow())
        {
            gameSession.EventChainManager.EventsChain.Add(new PremiumOffer());
        }
    }

    /// <summary>
    /// Only saga and air-balloon contexts get their own entries. Every context, of any type and
    /// result, ends with ClearMatch3Context as the last entry added. A saga win first adds
    /// rate-app, building, free-booster and start-level entries, then the premium check, then
    /// puzzle, cryptex, magic pouch and confectum entries.
    /// </summary>
    public static void FromMatch3(UnsortedChain chain, GameSession gameSession, bool isWin, Match3.Match3ContextBase context)
    {
        if (isWin && context.Type == Match3.Match3ContextType.Saga)
        {
            // Drives the building check below. For index 20, 20 % 10 == 0, so the building and
            // chest entries are added; index 21 skips them, and index 0 also passes.
            int level = gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex;

            if (gameSession.PlayerProgress.RateAppState.CanShow(gameSession, context))
            {
                chain.Add(new RateApp(false));
            }
            // Building
            if (level % 10 == 0)
            {
                // With true, IsPreviousWorld falls back to the world of the level before the
                // current one when no town dialogues are pending. So the previous-world entries
                // are picked when the current and previous indexes map to different worlds.
                if (IsPreviousWorld(gameSession, true))
                {
                    chain.Add(new OpenBuildingPreviousWorld());
                    chain.Add(new StartLevelChestRewardPreviousWorld());
                }
                else
                {
                    chain.Add(new OpenBuildingCurrentWorld());
                    chain.Add(new StartLevelChestReward());
                }

                var expeditionModel = gameSession.ContentManager.GetModel<ExpeditionModel>();
                expeditionModel?.AddEntriesToEventChain(
                    EventChainAggregateState.Match3Win, chain.Add, true);
            }
            // Uses level - 1, e.g. 14 for an index of 15. The tutorial permission comes from
            // Match3ContextKeeper.Current rather than from the context argument. A None result
            // adds no entry.
            var type = StartBoostersInfo.GetFreeBoosterOnLevel(level - 1, gameSession, gameSession.Match3ContextKeeper.Current.CanShowBoostersTutorial);
            if (type != StartBoosterType.None)
            {
                chain.Add(new FreeBoosters(type));
            }
            chain.Add(new StartLevel());
        }

        if (context.Type == Match3.Match3ContextType.Saga)
        {
            TryAddPremiumPromoWindow(gameSession);
        }

        // These entries apply only while the air-balloon state is not premium. A loss during the
        // final tutorial adds that tutorial. A Premium offer carrying the win flag is added
        // whenever in-app purchases are available.
        if (context.Type == Match3.Match3ContextType.AirBalloon && !gameSession.PlayerProgress.AirBalloonState.IsPremium())
        {
            if (!isWin && gameSession.PlayerProgress.AirBalloonState.IsFinalTutorial())
            {
                chain.Add(new AirBalloonTutorialFinal());
            }

            if (gameSession.DeviceManager.IsInAppPurchaseAvailable)
            {
                chain.Add(new Premium(isWin));
            }
        }

        if (context.Type == Match3.Match3ContextType.Saga)
        {
            var puzzleModel = context.GetActiveContentModel<PuzzleModel>();
            if (puzzleModel != null)
            {
                // The result-specific call comes before the Match3Any call, so the puzzle's win or
                // lose entries precede its any-result entries.
                puzzleModel.OnChainAggregate(isWin ? EventChainAggregateState.Match3Win : EventChainAggregateState.Match3Lose, chain);

                puzzleModel.OnChainAggregate(EventChainAggregateState.Match3Any, chain);
            }

            // These rewards come from the context's active content models, not from the session's
            // ContentManager. Each is added only when something is waiting to be claimed.
            var cryptexModel = context.GetActiveContentModel<CryptexModel>();
            if (cryptexModel?.UntakenReward != null)
            {
                chain.Add(new CryptexReward(cryptexModel));
            }

            var pouchModel = context.GetActiveContentModel<MagicPouchModel>();
            if (pouchModel?.UntakenRewards != null)
            {
                chain.Add(new MagicPouchReward(pouchModel));
            }

            var confectumModel = context.GetActiveContentModel<ConfectumModel>();
            // The tier must be above zero, have risen past Prev, and the event must be unfinished.
            // Tier 2 with Prev 1 adds the reward; Tier 2 with Prev 2 does not.
            if (confectumModel != null
                && confectumModel.Tier > 0
                && confectumModel.Tier > confectumModel.Prev
                && !confectumModel.IsFinished())
            {
                chain.Add(new ConfectumReward(confectumModel));
            }
        }

        chain.Add(new ClearMatch3Context(gameSession));
    }

    /// <summary>
    /// Returns whether the current level lies in a different world from a reference world. With
    /// town dialogues pending, the reference is the world of the first dialogue in the list.
    /// Without them the method returns false unless shouldCheckByPrevLevel is set; then the
    /// reference is the world of currentLevelIndex - 1. Example: index 30 in world 3 and index 29
    /// in world 2 gives true.
    /// </summary>
    private static bool IsPreviousWorld(GameSession gameSession, bool shouldCheckByPrevLevel = false)
    {
        var currentIndex = SOSingleton<WorldsMapping>.Instance.GetWorldNumberFromLevelIndex(gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex);
        int dialogueIndex;
        if (!gameSession.PlayerProgress.TownDialoguesState.Any())
        {
            if (!shouldCheckByPrevLevel)
            {
                return false;
            }

            dialogueIndex = SOSingleton<WorldsMapping>.Instance.GetWorldNumberFromLevelIndex(gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex - 1);
        }
        else
        {
            int dialogueId = gameSession.PlayerProgress.TownDialoguesState.List[0];
            dialogueIndex = gameSession.GameData.GetDialogue(dialogueId).WorldIndex;
        }
        return currentIndex != dialogueIndex;
    }

    /// <summary>
    /// CurrentWorldLoader is the first entry in every case, and a "restore" Saviour status stops
    /// right after it. Otherwise the method appends, in order: dialogues and world loaders, initial
    /// tutorial, comics, feature tutorials, tournament rewards, offers, air-balloon, story,
    /// cryptex, puzzle, magic pouch, confectum and expedition entries.
    /// </summary>
    public static void FromTown(UnsortedChain chain, GameSession gameSession, TownSupreme townSupreme)
    {
        int currentIndex = SOSingleton<WorldsMapping>.Instance.GetWorldNumberFromLevelIndex(gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex);
        chain.Add(new CurrentWorldLoader(townSupreme.TownViewSystem));
        if (gameSession.Saviour.Status == "restore")
        {
            return;
        }
        if (gameSession.PlayerProgress.TownDialoguesState.Any())
        {
            // Each pending dialogue adds its own entries. A dialogue from another world adds a
            // previous-world dialogue plus a loader for that world. A dialogue from the current
            // world adds only a current-world dialogue.
            foreach (int dialogueId in gameSession.PlayerProgress.TownDialoguesState.List)
            {
                int index = gameSession.GameData.GetDialogue(dialogueId).WorldIndex;
                if (currentIndex != index)
                {
                    chain.Add(new DialoguePreviousWorld());
                    chain.Add(new PreviousWorldLoader(townSupreme.TownViewSystem));
                }
                else
                {
                    chain.Add(new DialogueCurrentWorld());
                }
            }
        }
        else
        {
            if (!gameSession.PlayerProgress.ComicsState.CurrentComicsCompleted)
            {
                chain.Add(new PreviousWorldLoader(townSupreme.TownViewSystem));
            }
        }

        if (gameSession.PlayerProgress.NeedInitialTutorial())
        {
            chain.Add(new InitialComics());
            chain.Add(new CurrentWorldLabel("World_1", currentIndex));
            chain.Add(new DialogueInitial());
            chain.Add(new TutorialStartLevel());
        }

        if (!gameSession.PlayerProgress.ComicsState.CurrentComicsCompleted)
        {
            WorldsMapping.World world = SOSingleton<WorldsMapping>.Instance.GetWorld(gameSession.PlayerProgress.Match3ProgressState);
            // num is world.Index + 1, and comics are queued only for num 1 to 6. Index 0 gives 1
            // and queues them; Index 6 gives 7 and skips them. The world label is added either
            // way.
            int num = world.Index + 1;
            if (num > 0 && num <= 6)
            {
                chain.Add(new CurrentComics());
            }
            chain.Add(new CurrentWorldLabel(world.ViewPrefab, currentIndex));
        }

        if (FortuneWheelManager.IsTutorialActive(gameSession))
        {
            chain.Add(new FortuneWheelTutorialChainEntry());
        }

        var tournamentModel = gameSession.ContentManager.GetModel<TournamentModel>();
        // The tournament tutorial and its StartLevel wait for the initial tutorial to finish and
        // are skipped during the results period.
        if (tournamentModel != null
            && !tournamentModel.TutorialComplete
            && !tournamentModel.IsResultsPeriod()
            && !gameSession.PlayerProgress.NeedInitialTutorial())
        {
            chain.Add(new TournamentTutorial(tournamentModel));
            chain.Add(new StartLevel());
        }

        tournamentModel = TOHelper.IsNeedShowInitialReward(gameSession);
        if (tournamentModel != null)
        {
            chain.Add(new TournamentInitialReward(tournamentModel));
        }

        tournamentModel = TOHelper.IsNeedShowResultReward(gameSession);
        if (tournamentModel != null)
        {
            chain.Add(new TournamentResultReward(tournamentModel));
        }

        if (gameSession.PlayerProgress.ConvertingOfferState.ShouldOpenWindowOnTownEnter())
        {
            chain.Add(new SelfOrderableEventChain.Entries.ConvertingOffer());
        }

        var regularOfferModel = gameSession.ContentManager.GetModel<RegularOfferModel>();
        // The town shows the offer only when Autoshow is 0. The ExpeditionRegularOffer template is
        // left to FromExpedition.
        if (regularOfferModel != null
            && regularOfferModel.Autoshow == 0
            && regularOfferModel.IsAvailable()
            && !gameSession.PlayerProgress.NeedInitialTutorial()
            && regularOfferModel.TemplateID != "ExpeditionRegularOffer")
        {
            chain.Add(new RegularOfferChainEntry(regularOfferModel));
        }

        if (gameSession.PlayerProgress.AirBalloonState.IsInitTutorial())
        {
            chain.Add(new AirBalloonTutorial());
        }

        if (gameSession.PlayerProgress.AirBalloonState.ShouldOpenRewardsWindowOnTownEnter())
        {
            chain.Add(new AirBalloonReward());
        }

        if (gameSession.PlayerProgress.AirBalloonState.IsFinalTutorialFromTown())
        {
            chain.Add(new AirBalloonTutorialFinal());
        }


        foreach(var story in gameSession.ContentManager.GetModels<StoryModel>())
        {
            story?.OnChainAggregate(EventChainAggregateState.Town, chain);
        }

        var cryptexModel = gameSession.ContentManager.GetModel<CryptexModel>();

        // Tutorial and autoshow exclude each other and wait for the initial tutorial, but an
        // untaken reward is queued regardless. Unlike magic pouch and confectum, the cryptex
        // tutorial is not followed by StartLevel.
        if (cryptexModel != null)
        {
            if (!gameSession.PlayerProgress.NeedInitialTutorial())
            {
                if (!cryptexModel.TutorialComplete)
                {
                    chain.Add(new CryptexTutorial(cryptexModel));
                }
                else if (cryptexModel.Autoshow)
                {
                    chain.Add(new CryptexAutoshow(cryptexModel));
                    chain.Add(new StartLevel());
                }
            }

            if (cryptexModel.UntakenReward != null)
            {
                chain.Add(new CryptexReward(cryptexModel));
            }
        }

        var puzzleModel = gameSession.ContentManager.GetModel<PuzzleModel>();
        puzzleModel?.OnChainAggregate(EventChainAggregateState.Town, chain);

        var pouchModel = gameSession.ContentManager.GetModel<MagicPouchModel>();
        if (pouchModel != null)
        {
            if (!gameSession.PlayerProgress.NeedInitialTutorial())
            {
                if (!pouchModel.TutorialComplete)
                {
                    chain.Add(new MagicPouchTutorial(pouchModel));
                    chain.Add(new StartLevel());
                }
                else if (pouchModel.Autoshow)
                {
                    chain.Add(new MagicPouchAutoshow(pouchModel));
                    chain.Add(new StartLevel());
                }
            }

            if (pouchModel.UntakenRewards != null)
            {
                chain.Add(new MagicPouchReward(pouchModel));
            }
        }

        var confectumModel = gameSession.ContentManager.GetModel<ConfectumModel>();

        // The whole confectum block, tutorial included, waits for the initial tutorial to finish.
        if (confectumModel != null 
            && !gameSession.PlayerProgress.NeedInitialTutorial())
        {
            if (!confectumModel.TutorialComplete)
            {
                chain.Add(new ConfectumTutorial(confectumModel));
                chain.Add(new StartLevel());
            }
            else if (confectumModel.Autoshow)
            {
                chain.Add(new ConfectumAutoshow(confectumModel));
                chain.Add(new StartLevel());
            }
        }

        var expeditionModel = gameSession.ContentManager.GetModel<ExpeditionModel>();
        expeditionModel?.AddEntriesToEventChain(
            EventChainAggregateState.Town, chain.Add, false);
    }

    /// <summary>
    /// Appends to the session's EventsChain. The expedition offer needs the Dynamite_Use
    /// checkpoint. It then shows either when Autoshow is 0, or when the timer is at most 21600 and
    /// at least 3600 seconds have passed since Autoshow. Example: Autoshow 1000 with now 4700 gives
    /// 3700, which passes.
    /// </summary>
    public static void FromExpedition(GameSession session, ExpeditionModel expedition)
    {
        var chain = session.EventChainManager.EventsChain;
        var offer = session.ContentManager.GetModel<RegularOfferModel>();
        if (offer != null
            && offer.IsAvailable()
            && expedition.ExpeditionSession.TutorialManager.IsCheckpointComplete("Dynamite_Use")
            && offer.TemplateID == "ExpeditionRegularOffer"
            && (offer.Autoshow == 0
                || (offer.GetTimer() <= 21600 && Utils.TimeMachine.NowUnixSeconds(true) - offer.Autoshow >= 3600)))
        {
            chain.Add(new RegularOfferChainEntry(offer));
        }
    }
}
