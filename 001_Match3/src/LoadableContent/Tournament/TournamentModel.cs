/*
 * Drives one tournament event. Its status (Initial, Actual, Result) comes from whether the initial
 * reward was taken and from the clock, and Show routes on that status to the info popup, the
 * initial reward chest or the leaderboard. Leaderboard data is requested through TOHelper and
 * comes back as a TOLeaderboardDownloaded UI event. That event replaces LeaderBoardData, pushes a
 * higher local score and recalculates places. A repeating timer and OnWin keep the board and the
 * server score current. A separate snapshot of the board is kept for the popup, and when the
 * scoring period is over the place-based reward is granted and the content is finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrafen.Managers.Social;
using LoadableContent.Core;
using LoadableContent.Core.Manifest.Entries;
using LoadableContent.Expeditions;
using LoadableContent.Tournament.UI;
using Match3;
using SelfOrderableEventChain.Resumers;
using UI.Common.RewardModule;
using UI.Components.Module;
using UI.Profile;
using UniRx;
using UnityEngine;
using Utils;

namespace LoadableContent.Tournament
{
    public class TournamentModel : LCModel
    {
        /// <summary>
        /// Null until the first download event arrives; most methods treat null as "not downloaded"
        /// and return early or return -1/null.
        /// </summary>
        public LeaderBoardData LeaderBoardData { get; private set; }

        /// <summary>
        /// Snapshot handed to the leaderboard popup; after each opening it is replaced by a copy of
        /// the current board, so the next opening starts from what was last seen.
        /// </summary>
        private LeaderBoardData _oldLeaderBoardForUi;
        /// <summary>
        /// Set when the local score differs from the downloaded entry; consumed by
        /// BuildVisualLeaderboard, which then keeps the player's old place and score in the
        /// snapshot.
        /// </summary>
        private bool _needShowLeaderboardAnimation;
        /// <summary>
        /// Once true, Show in the results period builds from the stored board instead of
        /// downloading again.
        /// </summary>
        private bool _leaderboardUpdatedInResultPeriod;
        private readonly IDisposable _updateLeaderboardTimer;

        public TournamentModel(GameSession session, LCData data, IManifestEntry entry) : base(session,
            data, entry)
        {
            // Fires at once and then every 1200 seconds (20 minutes); disposed in Dispose so the
            // callbacks stop with the model.
            _updateLeaderboardTimer = Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1200)).Subscribe(UpdateLeaderBoardByTimer);

            Sender = new ToEventSender(session);
        }

        private TournamentConfig TournamentConfig => Config as TournamentConfig;
        private TOStateData TournamentData => Data as TOStateData;

        public int InternalID => TournamentData.InternalUserID;
        public TournamentType TournamentType => ((EntryTO) Entry).Mode;
        /// <summary>
        /// Compares TournamentMode, so all three colour variants count as the colour type.
        /// </summary>
        public bool IsColorType => TournamentMode == TournamentType.Color;
        public bool IsBonusType => TournamentMode == TournamentType.Bonus;
        public int Place => TournamentData.Place;
        public int Score => TournamentData.Score;
        /// <summary>
        /// Score the player must reach before the initial reward can be claimed; it is also the
        /// score sent with the join command.
        /// </summary>
        public int InitialScore => TournamentConfig.GetSettings(TournamentType).InitialScore;
        public string Dialogue => TournamentConfig.GetSettings(TournamentType).Dialogue;
        public bool InitRewardTaken => TournamentData.InitRewardTaken;
        public long InitRewardTakenAtSeconds => TournamentData.InitRewardTakenAtSeconds;

        /// <summary>
        /// Keyed by TournamentMode, so the colour variants share one dialogue flag.
        /// </summary>
        public override bool TutorialComplete => GameSession.PlayerProgress.TournamentsState.IsInitialDialogShowed(TournamentMode);

        /// <summary>
        /// Collapses the yellow, green and blue variants into Color; every other type maps to
        /// itself.
        /// </summary>
        public TournamentType TournamentMode
        {
            get
            {
                return TournamentType switch
                {
                    TournamentType.ColorYellow or TournamentType.ColorGreen or TournamentType.ColorBlue => TournamentType.Color,
                    _ => TournamentType
                };
            }
        }

        /// <summary>
        /// Chip colour of a colour variant, NONE for any other type.
        /// </summary>
        public ChipColor Color
        {
            get
            {
                return TournamentType switch
                {
                    TournamentType.ColorBlue => ChipColor.BLUE,
                    TournamentType.ColorGreen => ChipColor.GREEN,
                    TournamentType.ColorYellow => ChipColor.YELLOW,
                    _ => ChipColor.NONE
                };
            }
        }

        /// <summary>
        /// Bonus tournaments count any bonus; other types count none.
        /// </summary>
        public BonusType Bonus
        {
            get
            {
                return TournamentType switch
                {
                    TournamentType.Bonus => BonusType.ANY,
                    _ => BonusType.NONE
                };
            }
        }

        /// <summary>
        /// Result needs both a taken initial reward and a passed scoring deadline; without the
        /// reward the status stays Initial even late, which IsExpired covers.
        /// </summary>
        public TournamentStatus Status
        {
            get
            {
                if (IsResultsFlowState())
                    return TournamentStatus.Result;

                return InitRewardTaken ? TournamentStatus.Actual : TournamentStatus.Initial;
            }
        }

        /// <summary>
        /// Initial shows the reward chest once InitialScore is reached, otherwise the info popup;
        /// Actual needs the network and, with no board yet, starts a download and shows the
        /// no-internet screen; Result downloads when nothing is stored.
        /// </summary>
        public void Show()
        {
            switch (Status)
            {
                case TournamentStatus.Initial:
                    if (IsInitScoreCollected()) ShowInitRewardUI();
                    else ShowInfoPopup();
                    break;
                case TournamentStatus.Actual:
                    if (DeviceManager.IsNetworkReachable)
                    {
                        if (!IsLeaderboardDownloaded()) {
                            DownloadLeaderBoard();
                            GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                        }
                        else ShowLeaderboard();
                    }
                    else GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);

                    break;
                case TournamentStatus.Result:
                    if (!IsLeaderboardDownloaded()) {
                        DownloadLeaderBoard(BuildVisualLeaderboard);
                        GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                        break;
                    }
                    // A board downloaded during the results flow is reused; an earlier one is
                    // downloaded again and BuildVisualLeaderboard runs when that download reports
                    // back.
                    if (_leaderboardUpdatedInResultPeriod) {
                        BuildVisualLeaderboard();
                    } else {
                        DownloadLeaderBoard(BuildVisualLeaderboard);
                    }
                    // Opens on the snapshot taken before this call, then stores the current board
                    // as the snapshot for the next opening.
                    OpenLeaderboard(_oldLeaderBoardForUi);
                    _oldLeaderBoardForUi = LeaderBoardData.DeepCopy();
                    break;
                default: throw new ArgumentOutOfRangeException();
            }
        }

        // Вікно з інформацією, про участь в турнірів
        public void ShowInfoPopup(Action onClose = null)
        {
            // The prefab path includes TemplateID, so each tournament template supplies its own
            // popup.
            UiManager.CreateUI<TournamentInfoPopup>(GameSession, UIPath.FromReplacedPath<TournamentInfoPopup>($"Assets/Events/Tournament/{TemplateID}/Prefabs/UI/"), ui =>
            {
                ui.Initialize(this, onClose);
                ui.ShowWindow();
            });
        }

        public void ShowScorePopup(int score, Events.UIEvents.UIEventsContainer onClose = null)
        {
            // During an active expedition the expedition's score UI is used, with the expedition
            // model passed in; otherwise the tournament's own popup is loaded.
            ExpeditionModel expeditionModel = GameSession.Match3ContextKeeper.Current.GetActiveContentModel<ExpeditionModel>();
            if (expeditionModel != null)
            {
                expeditionModel.UIHelper.GetTournamentScoreUI(ui =>
                { ui.Initialize(expeditionModel, this, score, onClose); ui.ShowWindow();}
                );
            }
            else
            {
                UiManager.CreateUI<TournamentScorePopup>(GameSession, UIPath.FromReplacedPath<TournamentScorePopup>($"Assets/Events/Tournament/{TemplateID}/Prefabs/UI/"), ui =>
                {
                    ui.Initialize(this, score, onClose);
                    ui.ShowWindow();
                });
            }

        }

        public void ShowInfoFromLeaderboard()
        {
            // Passes ShowLeaderboard as the close callback, so closing the info popup opens the
            // leaderboard.
            ShowInfoPopup(ShowLeaderboard);
        }

        /// <summary>
        /// Bonus tournaments take the per-bonus value from the config; all others score each bonus
        /// at 1.
        /// </summary>
        public int GetScoreMultiplier(BonusType bonus) => IsBonusType ? TournamentConfig.GetScore(bonus) : 1;
        public RewardConfig GetRewardConfig(int place) => TournamentConfig.GetRewardConfig(place);

        public void AddScore(int score) => TournamentData.Score += score;
        public void SetScore(int score) => TournamentData.Score = score;

        public bool IsLeaderboardDownloaded() => LeaderBoardData != null;
        /// <summary>
        /// Besides the base rule, a tournament whose initial reward was never taken expires as soon
        /// as the results period starts.
        /// </summary>
        public override bool IsExpired() => base.IsExpired() || (!InitRewardTaken && IsResultsPeriod());
        /// <summary>
        /// Both server ids must be positive; they are stored by SetTOLeaderboardCommand after the
        /// first download.
        /// </summary>
        public bool IsTOJoinedOnServer() => TournamentData.InternalUserID > 0 && TournamentData.LeaderboardID > 0;

        public void UpdateLeaderBoardByTimer(long t)
        {
            // Skips the Initial status, and in the Result status downloads only while no board is
            // stored, so the results board is fetched once by the timer.
            if (Status != TournamentStatus.Initial && (Status != TournamentStatus.Result || !IsLeaderboardDownloaded()))
                DownloadLeaderBoard();
        }

        public bool IsInitialRewardFlowState() => !InitRewardTaken && Status == TournamentStatus.Initial && IsInitScoreCollected();

        public bool IsResultsFlowState() => InitRewardTaken && IsResultsPeriod();

        // Бачимо чи період евенту завершився
        public bool IsResultsPeriod() => TimeMachine.NowUnixSeconds() > StartResultsAtSeconds();

        // Бачимо кінець евенту
        public long FinishProgressAfterSeconds() => TournamentData.Distribution.Till;

        // Бачимо наскільки ми наблизились до кінця турніру в часі
        public long GetRemainingTime()
        {
            // Example: results start at 96400 and now is 96000, giving 400; from 96400 on the
            // value is clamped to 0, unlike GetTimerInSeconds.
            var time = StartResultsAtSeconds() - TimeMachine.NowUnixSeconds();
            return time >= 0 ? time : 0;
        }

        // Бачимо період, коли завершується турнір в часі
        public long StartResultsAtSeconds() => FinishProgressAfterSeconds() - ((EntryTO)Entry).TakeRewardSeconds;

        /// <summary>
        /// Goes negative once the results period has started, and is cast to int.
        /// </summary>
        public int GetTimerInSeconds() => (int)(StartResultsAtSeconds() - TimeMachine.NowUnixSeconds());


        public void ShowInitRewardUI()
        {
            // Claiming the chest calls Join, which records the initial score and reward.
            var ui = UiManager.GetOrCreateUi<RewardUI>(GameSession);
            ui.PrewarmCamera(() => ui
                .Initialize(new ChestRewardInjection(ChestType.Initial), GetReward(ChestType.Initial), Join)
                .ShowWindow());
        }

        // Джоїн, приєднатись до турніру
        private void Join()
        {
            // Executes the join command, then sends the progress to the server, then shows the
            // info popup that opens the leaderboard on close, and last resumes the waiting event
            // chain.
            GameSession.CommandProcessor.TryExecute(new JoinTOCommand(ID, InitialScore, GetReward(ChestType.Initial)));
            TOHelper.InsertProgress(GameSession, Data as TOStateData);
            ShowInfoFromLeaderboard();
            GameSession.EventChainManager.ResumeChain(new TournamentResultRewardResumer());
        }

        public void ShowResultRewardUI()
        {
            // A Gift place shows only the first Gift item; other places show the chest from the
            // place's reward config, falling back to the enum default when the place has none.
            if (GetRewardType() == ChestType.Gift) ShowSingleReward(FinishReward);
            else
            {
                var place = GetMyPlaceInLeaderBoard();
                var chest = GetRewardConfig(place)?.Type ?? default(ChestType);
                var ui = UiManager.GetOrCreateUi<RewardUI>(GameSession);
                ui.PrewarmCamera(() => ui.Initialize(new ChestRewardInjection(chest), GetReward(chest), FinishReward)
                    .ShowWindow());
            }
        }

        private void FinishReward()
        {
            // Uses the same place lookup as the UI; with no downloaded board the place is -1 and
            // the type None.
            var rewardType = GetRewardType();
            var rewards = GetReward(rewardType);
            var leagueAction = GetResultActionForLeague();

            var completeTOCommand = new CompleteTOCommand(ID, rewards, leagueAction);
            GameSession.CommandProcessor.TryExecute(completeTOCommand);
            // Finishing the content ends this tournament; resuming the chain afterwards lets
            // queued events continue.
            GameSession.ContentManager.Finish(this, Welrafen.MCMU.GD.OfferFinishReason.Applied);
            GameSession.EventChainManager.ResumeChain(new TournamentResultRewardResumer());
        }

        public ChestType GetRewardType()
        {
            var place = GetMyPlaceInLeaderBoard();
            RewardConfig rewardConfig = GetRewardConfig(place);
            if (rewardConfig == null)
                return ChestType.None;
            return rewardConfig.Type;
        }

        public void ShowSingleReward(Action onRewardShowComplete)
        {
            var ui = UiManager.GetOrCreateUi<RewardUI>(GameSession);
            // Shows the first Gift item as a single reward alongside an empty chest list.
            ui.PrewarmCamera(() => ui.Initialize(new ItemRewardInjection(GetReward(ChestType.Gift)[0]), new List<Reward>(), onRewardShowComplete).ShowWindow());
        }

        private void DownloadLeaderBoard(Action onComplete = null)
        {
            // Before the server ids exist, a progress insert is made instead of a fetch, with the
            // same callback.
            if (IsTOJoinedOnServer()) TOHelper.GetLeaderboard(TournamentData.Id, TournamentData.InternalUserID, TournamentData.LeaderboardID, onComplete);
            else TOHelper.InsertProgress(GameSession, TournamentData, onComplete);
        }

        private void ShowLeaderboard()
        {
            // Without a board the build waits for the download, and the popup opens on the current
            // snapshot; a null snapshot shows the no-internet screen.
            if (IsLeaderboardDownloaded()) BuildVisualLeaderboard();
            else DownloadLeaderBoard(BuildVisualLeaderboard);
            OpenLeaderboard(_oldLeaderBoardForUi);
            if (LeaderBoardData != null)
                _oldLeaderBoardForUi = LeaderBoardData.DeepCopy();
        }

        private void BuildVisualLeaderboard()
        {
            // Marks only the entry at Index as the player and copies its place into the saved
            // state.
            for (int i = 0; i < LeaderBoardData.Leaderboard.Length; i++)
            {
                var isPlayer = LeaderBoardData.Index == i;
                if(isPlayer) TournamentData.Place = LeaderBoardData.Leaderboard[i].Place;
                LeaderBoardData.Leaderboard[i].IsPlayer = isPlayer;
            }
            
            if (_needShowLeaderboardAnimation)
            {
                // Example: the player was 5th with 100 and is now 3rd with 180; the snapshot
                // copies the new board, resets the player's copy to place 5 and 100, sorts it
                // after others on place 5 and fixes Index, while TournamentData.Place takes 3.
                var myData = GetMyLeaderBoardItemData(_oldLeaderBoardForUi);
                var oldMyPlace = myData.Place;
                var oldMyScore = myData.Score;
                
                _oldLeaderBoardForUi = LeaderBoardData.DeepCopy();

                var myNewItemData = GetMyLeaderBoardItemData(_oldLeaderBoardForUi);
                TournamentData.Place = myNewItemData.Place;
                myNewItemData.Place = oldMyPlace;
                myNewItemData.Score = oldMyScore;

                _oldLeaderBoardForUi.Leaderboard = _oldLeaderBoardForUi.Leaderboard.OrderBy(o => o.Place).ThenBy(o => o == myNewItemData).ToArray();
                _oldLeaderBoardForUi.Index = Array.IndexOf(_oldLeaderBoardForUi.Leaderboard, myNewItemData);

                _needShowLeaderboardAnimation = false;
            }
            else
            {
                _oldLeaderBoardForUi = LeaderBoardData.DeepCopy();
            }
        }

        private void OpenLeaderboard(LeaderBoardData data)
        {
            // Without a profile the profile window opens first, named from the board entry or the
            // first six characters of the user id; it opens the leaderboard afterwards only when
            // the player's entry exists.
            if (GameSession.PlayerProgress.Profile.IsEmpty)
            {
                LeaderBoardItemData item = GetMyLeaderBoardItemData(data);
                string name = GameSession.PlayerProgress.UserID.Substring(0, 6);
                Action callback = null;
                if (item != null)
                {
                    name = item.Name;
                    callback = () => OpenLeaderboardInternal(data);
                }

                UiManager.GetOrCreateUi<ProfileUI>(GameSession)
                    .Initialize(name, null, callback)
                    .ShowWindow();
            }
            else
            {
                OpenLeaderboardInternal(data);
            }
        }

        private void OpenLeaderboardInternal(LeaderBoardData data)
        {
            // A null snapshot means nothing was downloaded yet, so the no-internet screen is shown
            // instead.
            if (data == null)
            {
                GameSession.FSM.State.ShowNoInternet(NoInternetEvent.NO_INTERNET_REASON);
                return;
            }

            // ShowPopup runs once the prefab has loaded, refreshing the player's name and photo on
            // the snapshot before initialising the popup.
            UiManager.CreateUI<TournamentLeaderboardPopup>(GameSession, UIPath.FromReplacedPath<TournamentLeaderboardPopup>($"Assets/Events/Tournament/{TemplateID}/Prefabs/UI/"), ShowPopup);
            return;

            void ShowPopup(TournamentLeaderboardPopup popup)
            {
                UpdateProfile(data);
                popup.Initialize(this, data);
                popup.ShowWindow();
                GameSession.FSM.State.PlayOpenSound();
            }
        }

        public bool IsInitScoreCollected() => TournamentData.Score >= InitialScore;

        public override void Dispose()
        {
            base.Dispose();
            _updateLeaderboardTimer.Dispose();
        }

        /// <summary>
        /// Only in the Actual status: re-ranks the local board with the new score, then sends the
        /// score, or the first progress insert if not joined.
        /// </summary>
        public void OnWin()
        {
            if (Status != TournamentStatus.Result && Status != TournamentStatus.Initial)
            {
                RecalculatePlaces();
                UpdateMyScoreOnServer();
            }
        }

        public int GetMyPlaceInLeaderBoard()
        {
            // Returns -1 when there is no board or no player entry.
            if (!IsLeaderboardDownloaded()) return -1;

            var myData = GetMyLeaderBoardItemData(LeaderBoardData);
            return myData?.Place ?? -1;
        }

        public void UpdateMyScoreOnServer()
        {
            if (IsTOJoinedOnServer()) {
                TOHelper.UpdateMyScoreOnServer(GameSession, TournamentData.InternalUserID, TournamentData.LeaderboardID, TournamentData.Score);
            } else {
                TOHelper.InsertProgress(GameSession, TournamentData);
            }
        }

        private void ActualizeMyScoreInLeaderboardData()
        {
            if (!IsLeaderboardDownloaded()) return;

            LeaderBoardItemData myData = GetMyLeaderBoardItemData(LeaderBoardData);
            if (myData != null)
            {
                // The flag only turns on here; once set it stays until BuildVisualLeaderboard
                // clears it.
                if (!_needShowLeaderboardAnimation)
                    _needShowLeaderboardAnimation = myData.Score != TournamentData.Score;

                myData.Score = TournamentData.Score;
            }
        }

        public LeaderBoardItemData GetMyLeaderBoardItemData(LeaderBoardData data)
        {
            // Returns null until LeaderBoardData exists, whichever board is passed.
            if (!IsLeaderboardDownloaded()) return null;

            for (var i = 0; i < data.Leaderboard.Length; i++)
            {
                if (data.Index != i) continue;

                var l = data.Leaderboard[i];
                // The returned entry is changed in place to the signed-in Facebook user's name and
                // avatar.
                if (FacebookManager.Instance.IsAuthenticated && FacebookManager.Instance.User != null)
                {
                    l.Name = FacebookManager.Instance.User.FirstName;
                    l.PhotoURL = FacebookManager.Instance.User.GetAvatarUri();
                }
                return l;
            }
            return null;
        }

        public void RecalculatePlaces()
        {
            if (!IsLeaderboardDownloaded()) return;

            ActualizeMyScoreInLeaderboardData();

            // Equal scores share a place and the next place skips ahead; for example scores 50,
            // 30, 30, 10 give places 1, 2, 2, 4.
            var groups = LeaderBoardData.Leaderboard.GroupBy(l => l.Score).OrderByDescending(gr => gr.Key).ToList();

            var pointer = 1;

            foreach (var g in groups)
            {
                foreach (var e in g)
                    e.Place = pointer;

                pointer += g.Count();
            }

            LeaderBoardItemData myItem = GetMyLeaderBoardItemData(LeaderBoardData);
            // Sorting false before true puts the player first among tied places; Index is then
            // re-pointed to the player's new position.
            LeaderBoardData.Leaderboard = LeaderBoardData.Leaderboard.OrderBy(o => o.Place).ThenBy(o => o != myItem).ToArray();
            LeaderBoardData.Index = Array.IndexOf(LeaderBoardData.Leaderboard, myItem);

            // Creates the UI snapshot only if none exists yet.
            _oldLeaderBoardForUi ??= LeaderBoardData.DeepCopy();
        }

        protected override void OnUiEvent(Events.UIEvents.UIEventBase e)
        {
            // ReSharper disable once SwitchStatementMissingSomeCases
            switch (e)
            {
                // event for loading actual leaderboard from server. OnLeaderboardDownloaded. UpdateLeaderBoardByTimer
                case TOLeaderboardDownloaded tod when tod.ToStateId == Data.Id:
                    // Only downloads whose state id matches this tournament are taken.
                    OnLeaderboardDownloaded(tod.TournamentData);
                    break;
                case Events.UIEvents.Town.TOLeaderWinAnimationEvent when IsResultsFlowState():
                    ShowResultRewardUI();
                    break;
            }
        }

        private void OnLeaderboardDownloaded(TournamentData data)
        {
            // Marks a board fetched during the results flow, so Show can reuse it.
            if (IsResultsFlowState()) {
                _leaderboardUpdatedInResultPeriod = true;
            }
            if (!IsTOJoinedOnServer())
            {
                // Stores the server ids on the first download, after which IsTOJoinedOnServer
                // holds and later downloads fetch instead of inserting.
                GameSession.CommandProcessor.TryExecute(new SetTOLeaderboardCommand(Data.Id, data.internalUserID, data.leaderboardID));
            }

            LeaderBoardData = data.GetData();
            LeaderBoardItemData myData = GetMyLeaderBoardItemData(LeaderBoardData);
            if (myData != null)
            {

                // A local score ahead of the server is pushed and patched into the entry before
                // ranking; a lower local score leaves the server value.
                if (TournamentData.Score > myData.Score)
                {
                    TOHelper.UpdateMyScoreOnServer(GameSession, data.internalUserID, data.leaderboardID, TournamentData.Score);
                    myData.Score = TournamentData.Score;
                }

                UpdateProfile(LeaderBoardData);
            }

            RecalculatePlaces();
        }

        public void UpdateProfile(LeaderBoardData data)
        {
            // Breadcrumbs are logged only if an exception escapes, and the exception is then
            // rethrown.
            List<string> ss = new List<string>();

            string IsOK(object o) {
                if (o == null) return "NULL!!!";
                return "OK";
            }

            try {
                ss.Add("TOModel.UpdateProfile");

                LeaderBoardItemData item = GetMyLeaderBoardItemData(data);
                ss.Add("item: " + IsOK(item));

                if (item == null) return;

                string oldName = item.Name;
                string oldPhotoUrl = item.PhotoURL;

                ProfileState profile = GameSession.PlayerProgress.Profile;
                ss.Add("profile: " + IsOK(profile));

                ss.Add("facebook: " + IsOK(FacebookManager.Instance));

                // A Facebook-linked profile uses the Facebook name and avatar; otherwise the
                // nickname and avatar id are applied only when set.
                if (FacebookManager.Instance.IsAuthenticated && profile.Facebook && FacebookManager.Instance.User != null) {
                    ss.Add("facebook user: " + IsOK(FacebookManager.Instance.User));
                    item.Name = FacebookManager.Instance.User.FirstName;
                    item.PhotoURL = FacebookManager.Instance.User.GetAvatarUri();
                }
                else {
                    if (!string.IsNullOrEmpty(profile.Nickname))
                        item.Name = profile.Nickname;
                    if (!string.IsNullOrEmpty(profile.AvatarID)) {
                        // The Facebook avatar id resolves to the Facebook photo when signed in,
                        // else to the default avatar; any other id becomes an image URI.
                        if ("avatar_facebook".Equals(profile.AvatarID)) item.PhotoURL = FacebookManager.Instance.IsAuthenticated && FacebookManager.Instance.User != null ? FacebookManager.Instance.User.GetAvatarUri() : "avatar_default";
                        else item.PhotoURL = $"image://{profile.AvatarID}";
                    }
                }
                // The server is updated only when the name or photo changed.
                if (oldName != item.Name || oldPhotoUrl != item.PhotoURL)
                    TOHelper.UpdateNameAndPhoto(GameSession, InternalID, item.Name, item.PhotoURL);

                ss.Add("fin");
            }
            catch (Exception) {
                Debug.Log(string.Join("\n", ss));
                throw;
            }
        }

        public List<Reward> GetReward(ChestType type)
        {
            // обратить внимание: TournamentConfig может быть => Null !!
            RewardConfig res = TournamentConfig.Rewards.FirstOrDefault(r => r.Type == type);
            // An unknown type yields an empty list, not null.
            return res != null ? res.Items : new List<Reward>();
        }

        public TOResultLeagueAction GetResultActionForLeague()
        {
            return TOResultLeagueAction.NONE;
        }

        public override ModuleInjection GetWidget()
        {
            return new TournamentWidgetInjection(this, "TournamentWidget", "main_widgets");
        }
    }
}
