/*
 * Runs one tournament on the client. It wraps a config and saved state, and from them it derives a
 * flow state: init, progress or results. That state depends on whether the initial reward was
 * taken and on the clock, and it decides which window a click or UI event opens. A timer started
 * in the constructor fetches the leaderboard. It reads the board when the player has server IDs
 * and otherwise inserts progress first. When a matching TOLeaderboardDownloaded event arrives, the
 * model stores the board, syncs the player's score and profile into it and recomputes places.
 * _oldLeaderBoardForUi keeps a copy of the board as last shown, so leaderboard events can carry
 * the player's old place next to the new one. Dispose stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrafen.GD;
using Welrafen.MCMU.GD;
using Welrafen.MCMU.Managers.OfferManager;
using Events.UIEvents;
using Events.UIEvents.Town;
using LoadableContent.Core;
using Match3;
using UI.Components.Module;
using UI.Prize;
using UI.Tournaments;
using UI.Tournaments.RewardUI;
using UniRx;
using UnityEngine;
using Utils;
using Utils.LocaleData;

namespace LoadableContent.TournamentsGD
{
    public class TOModel : LCModel
    {
        /// <summary>
        /// Snapshot of the board as last shown. It is sent as the "old" board in
        /// TOLeaderboardUIEvent, and BuildVisualLeaderboard reads the player's previous place and
        /// score from it. It stays null until a download, a recalculation or a build fills it, and
        /// ShowLeaderboard can reset it to null while a download is pending.
        /// </summary>
        private LeaderBoardData _oldLeaderBoardForUi = null;
        private readonly ToEventSender _sender;
        /// <summary>
        /// Raised by ActualizeMyScoreInLeaderboardData when the local score differs from the board
        /// entry. Only BuildVisualLeaderboard clears it, after building the board that animates
        /// from the old place.
        /// </summary>
        private bool _needShowLeaderboardAnimation;
        /// <summary>
        /// Set when a download lands during the results flow, so that a later click in results can
        /// reuse the board without downloading again.
        /// </summary>
        private bool _leaderboardUpdatedInResultPeriod;
        private readonly IDisposable _updateLeaderboardTimer;

        public LeaderBoardData LeaderBoardData { get; private set; }

        public TOModel(GameSession gameSession, TournamentConfig config, TOStateData data, GameEvents.TournamentsGD.EntryTO entry) : base(gameSession, config, data, entry)
        {
            // A due time of zero makes the first tick fire on subscription, and later ticks follow
            // every 20 minutes. The tick count passed in is ignored by the handler.
            _updateLeaderboardTimer = UniRx.Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromMinutes(20))
                .Subscribe(UpdateLeaderBoardByTimer);
            _sender = new ToEventSender(gameSession);
        }

        private TournamentConfig TournamentConfig => Config as TournamentConfig;
        private TOStateData TournamentData => Data as TOStateData;
        public string TemplateID => TournamentConfig.Id;
        public int LeaderboardID => TournamentData.LeaderboardID;
        public int InternalID => TournamentData.InternalUserID;
        public TournamentTypes TournamentType => TournamentConfig.TournamentType;
        public TOBonusType Bonus => TournamentConfig.Bonus;
        public ChipColor Color => TournamentConfig.Color;
        public int Place => TournamentData.Place;
        public int Score => TournamentData.Score;

        public int InitialRewardScore => TournamentConfig.InitRewardScore;
        
        public string InitialDialogue => TournamentConfig.InitialDialogueId;

        public bool InitRewardTaken => TournamentData.InitRewardTaken;
        
        public long InitRewardTakenAtSeconds => TournamentData.InitRewardTakenAtSeconds;

        public bool FinishRewardTaken => TournamentData.FinishRewardTaken;

        /// <summary>
        /// Tracked per tournament type in player progress, so every tournament of the same type
        /// shares this flag.
        /// </summary>
        public override bool TutorialComplete => GameSession.PlayerProgress.TournamentsState.IsInitialDialogShowed(TournamentType);

        /// <summary>
        /// Returns the first configured entry for the bonus, or null when the config lists none.
        /// </summary>
        public TOScoreByBonusType GetScore(Match3.BonusType bonus)
        {
            return TournamentConfig._scoreByBonusType.FirstOrDefault(a => a.bonus == bonus);
        }

        /// <summary>
        /// Changes only local state; the server learns the new score through UpdateMyScoreOnServer,
        /// which OnWin calls.
        /// </summary>
        public void AddScore(int score)
        {
            TournamentData.Score += score;
        }

        public void SetScore(int score)
        {
            TournamentData.Score = score;
        }

        public bool IsLeaderboardDownloaded()
        {
            return LeaderBoardData != null;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the extra case is "results period started and
        /// initial reward never taken".
        /// </summary>
        public override bool IsExpired()
        {
            return base.IsExpired() || !InitRewardTaken && IsResultsPeriod();
        }

        /// <summary>
        /// Both IDs must be positive. Until then, downloads and score updates go through
        /// InsertProgress instead of the ID-based calls.
        /// </summary>
        public bool IsTOJoinedOnServer()
        {
            return TournamentData.InternalUserID > 0 && TournamentData.LeaderboardID > 0;
        }

        /// <summary>
        /// Does nothing before joining, and in results once a board is held, so in results the
        /// timer stops fetching after the first board.
        /// </summary>
        public void UpdateLeaderBoardByTimer(long t)
        {
            var state = GetTOFlowState();
            switch (state)
            {
                case TOFlowState.STATE_INIT:
                    return;
                case TOFlowState.STATE_RESULTS when IsLeaderboardDownloaded():
                    return;
                default:
                    DownloadLeaderBoard();
                    break;
            }
        }

        /// <summary>
        /// The results check comes first and needs InitRewardTaken. A player who never took the
        /// initial reward therefore stays in STATE_INIT after the results period begins, and
        /// IsExpired reports true for that case. This method never returns NONE.
        /// </summary>
        public TOFlowState GetTOFlowState()
        {
            if (IsResultsFlowState())
            {
                return TOFlowState.STATE_RESULTS;
            }

            if (TournamentData.InitRewardTaken)
            {
                return TOFlowState.STATE_PROGRESS;
            }

            return TOFlowState.STATE_INIT;
        }
        
        /// <summary>
        /// For example, with InitRewardScore 100 and Score 120 this is true until the reward is
        /// taken; at Score 90 it is false.
        /// </summary>
        public bool IsInitialRewardFlowState()
        {
            return !TournamentData.InitRewardTaken &&
                    GetTOFlowState() == TOFlowState.STATE_INIT &&
                    IsInitScoreCollected();
        }

        public bool IsResultsFlowState()
        {
            return TournamentData.InitRewardTaken && IsResultsPeriod();
        }
        
        public bool IsResultsPeriod()
        {
            // The comparison is strict, so at exactly the start second the state is still
            // progress.
            return TimeMachine.NowUnixSeconds(true) > StartResultsAtSeconds();
        }

        public long FinishProgressAfterSeconds()
        {
            return TournamentData.DistributionData.Till;
        }

        /// <summary>
        /// Clamped at zero. For example, with results starting at 6400, now 6000 gives 400 and now
        /// 7000 gives 0.
        /// </summary>
        public long GetRemainingTime()
        {
            var rem = StartResultsAtSeconds() - TimeMachine.NowUnixSeconds(true);
            return rem < 0 ? 0 : rem;
        }
        /// <summary>
        /// Results begin TakeRewardSeconds before the distribution end. For example, Till 10000
        /// with TakeRewardSeconds 3600 gives 6400.
        /// </summary>
        public long StartResultsAtSeconds()
        {
            return FinishProgressAfterSeconds() - ((GameEvents.TournamentsGD.EntryTO)Entry).TakeRewardSeconds;
        }
        /// <summary>
        /// Unlike GetRemainingTime this is not clamped, so it goes negative once results start.
        /// </summary>
        private int GetTimerInSeconds()
        {
            return (int) (StartResultsAtSeconds() - TimeMachine.NowUnixSeconds(true));
        }

        /// <summary>
        /// In init the player either claims the initial reward or sees the not-joined window with
        /// the countdown. Progress needs the network, and results go through the download-aware
        /// path.
        /// </summary>
        public void OnClicked()
        {
            switch (GetTOFlowState())
            {
                case TOFlowState.STATE_INIT:
                {
                    if (IsInitScoreCollected())
                    {
                        ShowInitRewardUI();
                    }   
                    else
                        UIEventManager.OnEvent(new Events.UIEvents.Tournaments.OpenTournamentNotJoinedUIEvent(GetTimerInSeconds(), this));
                    break;
                }
                case TOFlowState.STATE_PROGRESS:
                {
                    TryShowLeaderboardWithInternetCheck();
                    break;
                }
                case TOFlowState.STATE_RESULTS:
                {
                    OnClickResultsState();
                    break;
                }
                case TOFlowState.NONE:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// With no callback given, closing the reward window opens the info window, and closing
        /// that opens the leaderboard.
        /// </summary>
        public void ShowInitRewardUI(Action onComplete = null)
        {
            var ui = UiManager.GetOrCreateUi<TournamentRewardUI>(GameSession);
            ui.InitializeAsInitialReward(this, onComplete ?? ShowInfoFromLeaderboard);
            ui.ShowWindow();
        }

        /// <summary>
        /// A Gift reward goes to the single-prize window; every other reward type uses the full
        /// reward window. Either window receives the league action as its completion callback.
        /// </summary>
        public void ShowResultRewardUI()
        {
            Action action = GetResultVisualActionForLeague();
            var model = new TORewardPopupModelResult(GameSession, this);
            
            if (model.GetRewardType() == TournamentRewardTypes.Gift)
            {
                // Скорее всего показываем ui с одной наградой
                ShowSingleReward(action, model);
                
                return;
            }
            
            var ui = UiManager.GetOrCreateUi<TournamentRewardUI>(GameSession);
            ui.InitializeAsResultReward(this, action);
            ui.ShowWindow();
        }

        private void ShowSingleReward(Action onRewardShowComplete, TORewardPopupModelResult model)
        {
            var ui = UiManager.GetOrCreateUi<TournamentPrizeUI>(GameSession);
                
            // Формируем описания ревардов
            TournamentRewardTypes rewardType = model.GetRewardType();
            // First throws when the league has no reward of this type or its reward list is empty,
            // because GetReward then returns an empty list.
            Reward reward = GetReward(rewardType).First();
            
            RewardDescriptionStruct rewardDescription =
                RewardHelper.GetRewardDescription(GameSession.GameData, reward, RewardHelper.RewardDescriptionType.SHORT, 90);

            // Формируем модель окна приза
            PrizeWindowModel rewardModel = new PrizeWindowModel
            {
                Icon = rewardDescription.Icon,
                Text = rewardDescription.Count.Localize(),
                RewardId = rewardDescription.Id,
                RewardType = rewardDescription.Type
            };
                
            // OnOpenClicked runs on the result model before the caller's completion action.
            ui.Initialize(rewardModel, model.Model.TournamentConfig, () =>
            {
                model.OnOpenClicked();
                onRewardShowComplete?.Invoke();
            }).ShowWindow();
        }

        public void ShowInfo(Action onInfoClosed)
        {
            UIEventManager.OnEvent(new Events.UIEvents.Tournaments.OpenTournamentJoinedUIEvent(TournamentData.Id, GetTimerInSeconds(), this, onInfoClosed));
        }

        public void ShowInfoFromLeaderboard()
        {
            ShowInfo(ShowLeaderboard);
        }

        /// <summary>
        /// onComplete is handed to TOHelper in both branches. InsertProgress is used while the
        /// player has no server IDs.
        /// </summary>
        private void DownloadLeaderBoard(Action onComplete = null)
        {
            if (IsTOJoinedOnServer())
            {
                TOHelper.GetLeaderboard(TournamentData.Id, TournamentData.InternalUserID, TournamentData.LeaderboardID, onComplete);
            }
            else
            {
                TOHelper.InsertProgress(GameSession, TournamentData, onComplete);
            }
        }
        
        /// <summary>
        /// With no board yet, it starts a download that will build the visual board, raises the
        /// no-internet event and returns without opening the leaderboard. With a board, it reuses
        /// it if the board was refreshed during results, otherwise it downloads again. The event is
        /// raised before the new snapshot is taken, so the UI gets the built board with the
        /// player's old place.
        /// </summary>
        private void OnClickResultsState()
        {
            if (!IsLeaderboardDownloaded())
            {
                DownloadLeaderBoard(BuildVisualLeaderboard);
                UIEventManager.OnEvent(new NoInternetEvent(NoInternetEvent.NO_INTERNET_REASON));
                return;
            }
            
            if (_leaderboardUpdatedInResultPeriod)
            {
                BuildVisualLeaderboard();
            }
            else
            {
                DownloadLeaderBoard(BuildVisualLeaderboard);
            }
            
            UIEventManager.OnEvent(new TOLeaderboardUIEvent(this, _oldLeaderBoardForUi));
            // LeaderBoardData is non-null here because the method returned earlier when nothing
            // was downloaded.
            _oldLeaderBoardForUi = LeaderBoardData.DeepCopy();
        }

        public void TryShowLeaderboardWithInternetCheck()
        {
            // Only reachability is checked; the download itself can still fail later.
            if (DeviceManager.IsNetworkReachable)
            {
                ShowLeaderboard();
            }
            else
            {
                UIEventManager.OnEvent(new NoInternetEvent(NoInternetEvent.NO_INTERNET_REASON));
            }
        }
        
        /// <summary>
        /// When a download is pending, the event carries the current snapshot. The null-conditional
        /// copy then sets the snapshot to null, and RecalculatePlaces refills it after the board
        /// arrives.
        /// </summary>
        private void ShowLeaderboard()
        {
            if (IsLeaderboardDownloaded())
            {
                BuildVisualLeaderboard();
            }
            else
            {
                DownloadLeaderBoard(BuildVisualLeaderboard);
            }
            
            UIEventManager.OnEvent(new TOLeaderboardUIEvent(this, _oldLeaderBoardForUi));
            _oldLeaderBoardForUi = LeaderBoardData?.DeepCopy();
        }

        /// <summary>
        /// When the score changed, it builds a copy of the live board in which the player's entry
        /// keeps the old place and score, so the UI can animate from old to new. The real new place
        /// is saved in TournamentData.Place. Without a pending animation it just copies the board
        /// and sets Place to -1.
        /// </summary>
        private void BuildVisualLeaderboard()
        {
            if (_needShowLeaderboardAnimation)
            {
                var myOldItemData = GetMyLeaderBoardItemData(_oldLeaderBoardForUi);
                var oldPlace = myOldItemData.Place;
                var oldScore = myOldItemData.Score;
                
                _oldLeaderBoardForUi = LeaderBoardData.DeepCopy();
                var myNewItemData = GetMyLeaderBoardItemData(_oldLeaderBoardForUi);
                
                TournamentData.Place = myNewItemData.Place;
                myNewItemData.Place = oldPlace;
                myNewItemData.Score = oldScore;
                
                // Sorting puts the player after other entries that share the old place, because
                // false orders before true. For example, with old place 5 the player ends up last
                // among the place-5 rows, and Index is set to that row.
                _oldLeaderBoardForUi.Leaderboard = _oldLeaderBoardForUi.Leaderboard.OrderBy(o => o.Place).ThenBy(o => o == myNewItemData).ToArray();
                _oldLeaderBoardForUi.Index = Array.IndexOf(_oldLeaderBoardForUi.Leaderboard, myNewItemData);
                _needShowLeaderboardAnimation = false;
            }
            else
            {
                _oldLeaderBoardForUi = LeaderBoardData.DeepCopy();
                TournamentData.Place = -1;
            }
        }

        public bool IsInitScoreCollected()
        {
            // An InitRewardScore of zero or less makes this true from the start.
            return TournamentData.Score >= TournamentConfig.InitRewardScore;
        }

        public override void Dispose()
        {
            base.Dispose();
            _updateLeaderboardTimer.Dispose();
        }

        // Вызывается после вина с итоговым результатом
        public void OnWin()
        {
            // Only the progress state recalculates and pushes the score; init and results ignore
            // wins.
            var state = GetTOFlowState();
            
            switch (state)
            {
                case TOFlowState.STATE_RESULTS:
                case TOFlowState.STATE_INIT:
                    return;
                default:
                    RecalculatePlaces();
                    UpdateMyScoreOnServer();
                    break;
            }
        }
        
        public int GetMyPlaceInLeaderBoard()
        {
            // Returns -1 when no board is held or the player's index points at no entry.
            if (!IsLeaderboardDownloaded())
            {
                return -1;
            }

            return GetMyLeaderBoardItemData(LeaderBoardData)?.Place ?? -1;
        }

        public TournamentReward GetRewardByPlace(int place)
        {
            // Picks the first reward whose inclusive range holds the place, or null if none does.
            // For example, with ranges 1–3 and 4–10, place 4 gets the second range. An unknown
            // league makes GetCurrentLeague return null and this throws.
            return GetCurrentLeague().Rewards.FirstOrDefault(r => r.Contains(place));
        }

        /// <summary>
        /// Before joining, InsertProgress sends the whole state, so the player registers and their
        /// score is stored at the same time.
        /// </summary>
        public void UpdateMyScoreOnServer()
        {
            if (IsTOJoinedOnServer())
            {
                TOHelper.UpdateMyScoreOnServer(GameSession, TournamentData.InternalUserID, TournamentData.LeaderboardID, TournamentData.Score);
            }
            else
            {
                TOHelper.InsertProgress(GameSession, TournamentData);
            }
        }

        /// <summary>
        /// Writes the local score into the player's row. The animation flag is only ever raised
        /// here, never cleared, so a change stays pending until a board is built.
        /// </summary>
        private void ActualizeMyScoreInLeaderboardData()
        {
            if (!IsLeaderboardDownloaded())
            {
                return;
            }
            
            var myItemInLeaderboard = GetMyLeaderBoardItemData(LeaderBoardData);
            
            if (myItemInLeaderboard != null)
            {
                if (!_needShowLeaderboardAnimation)
                {
                    _needShowLeaderboardAnimation = myItemInLeaderboard.Score != TournamentData.Score;
                }
                
                myItemInLeaderboard.Score = TournamentData.Score;
            }
        }

        /// <summary>
        /// The guard checks whether LeaderBoardData exists, not the argument. The loop returns the
        /// row at data.Index, or null when Index is outside the array. As a side effect it
        /// overwrites that row's name and photo from the authenticated social account.
        /// </summary>
        public LeaderBoardItemData GetMyLeaderBoardItemData(LeaderBoardData data)
        {
            if (!IsLeaderboardDownloaded())
            {
                return null;
            }
            
            for (int i = 0; i < data.Leaderboard.Length; i++)
            {
                if (data.Index == i)
                {
                    var item = data.Leaderboard[i];

                    if (Welrafen.Managers.Social.FacebookManager.Instance.IsAuthenticated && Welrafen.Managers.Social.FacebookManager.Instance.User != null)
                    {
                        item.Name = Welrafen.Managers.Social.FacebookManager.Instance.User.FirstName;
                        item.PhotoURL = Welrafen.Managers.Social.FacebookManager.Instance.User.GetAvatarUri();
                    }
                    
                    return item;
                }
            }
            
            return null;
        }

        /// <summary>
        /// Uses competition ranking: rows are grouped by score, highest first, and equal scores
        /// share a place while the next place skips by the group size. For example, scores 50, 40,
        /// 40 and 30 get places 1, 2, 2 and 4.
        /// </summary>
        public void RecalculatePlaces()
        {
            if (!IsLeaderboardDownloaded())
            {
                return;
            }
            
            ActualizeMyScoreInLeaderboardData();

            var sameScores = LeaderBoardData.Leaderboard
                .GroupBy(l => l.Score)
                .OrderByDescending(gr => gr.Key)
                .ToList();

            int start = 1;

            foreach (var gr in sameScores)
            {
                foreach (var item in gr)
                {
                    item.Place = start;
                }

                start += gr.Count();
            }

            var myItem = GetMyLeaderBoardItemData(LeaderBoardData);

            // Ties list the player first here, because o != myItem is false for the player's row.
            // BuildVisualLeaderboard orders the opposite way for its animation copy.
            LeaderBoardData.Leaderboard = LeaderBoardData.Leaderboard
                .OrderBy(o => o.Place)
                .ThenBy(o => o != myItem)
                .ToArray();
            // Becomes -1 if the player's row was not found, and later lookups then return null.
            LeaderBoardData.Index = Array.IndexOf(LeaderBoardData.Leaderboard, myItem);

            // Only the first recalculation seeds the snapshot; later ones keep the old board so
            // the next show can animate.
            if (_oldLeaderBoardForUi == null)
            {
                _oldLeaderBoardForUi = LeaderBoardData.DeepCopy();
            }
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            switch (e)
            {
                // Download and click events are filtered by this state's Id. The win-animation
                // event has no Id filter and acts only in the results flow.
                case TOLeaderboardDownloaded {ToStateId: var stateId} d when stateId == Data.Id:
                {
                    OnLeaderboardDownloaded(d.TournamentData);
                    break;
                }
                case ShowTOClickedEvent {Id: var id} when id == Data.Id:
                {
                    OnClicked();
                    break;
                }
                case TOLeaderWinAnimationEvent _ when IsResultsFlowState():
                {
                    ShowResultRewardUI();
                    break;
                }
            }
        }

        private void OnLeaderboardDownloaded(TournamentData data)
        {
            if (IsResultsFlowState())
            {
                _leaderboardUpdatedInResultPeriod = true;
            }
            
            if (!IsTOJoinedOnServer())
            {
                // The first download for a player without IDs carries the server-assigned IDs, and
                // this command stores them so later calls use the ID-based path.
                GameSession.CommandProcessor.TryExecute(new SetTOLeaderboardCommand(Data.Id, data.internalUserID, data.leaderboardID));
            }

            // GetData deserializes a fresh object, so each download replaces the board rather than
            // merging into it.
            LeaderBoardData = data.GetData();
            
            var myItem = GetMyLeaderBoardItemData(LeaderBoardData);
            if (myItem != null)
            {
                if (TournamentData.Score > myItem.Score) // Handling restarting of the app during the tournament to update scores after such a restart
                {
                    TOHelper.UpdateMyScoreOnServer(GameSession, data.internalUserID, data.leaderboardID, TournamentData.Score);
                    myItem.Score = TournamentData.Score;
                }
            
                UpdateProfile(LeaderBoardData);
            }

            // Runs after the score sync, so a row already raised to the local score does not
            // trigger the animation flag.
            RecalculatePlaces();
        }

        /// <summary>
        /// Chooses the display name and photo. A linked, authenticated social account wins;
        /// otherwise the profile nickname and avatar are used where set. The server is contacted
        /// only when either value ends up different from the row's values read at the start.
        /// </summary>
        public void UpdateProfile(LeaderBoardData data)
        {
            var item = GetMyLeaderBoardItemData(data);
            if (item == null)
            {
                return;
            }
            
            var itemName = item.Name;
            var photoURL = item.PhotoURL;
            
            var profile = GameSession.PlayerProgress.Profile;
            if (Welrafen.Managers.Social.FacebookManager.Instance.IsAuthenticated && profile.Facebook)
            {
                item.Name = Welrafen.Managers.Social.FacebookManager.Instance.User.FirstName;
                item.PhotoURL = Welrafen.Managers.Social.FacebookManager.Instance.User.GetAvatarUri();
            }
            else
            {
                if (!string.IsNullOrEmpty(profile.Nickname))
                {
                    item.Name = profile.Nickname;
                }
            
                if (!string.IsNullOrEmpty(profile.AvatarID))
                {
                    if ("avatar_facebook".Equals(profile.AvatarID))
                    {
                        // The "avatar_facebook" avatar ID resolves to the social account picture
                        // when signed in, and to "avatar_default" when not.
                        item.PhotoURL = Welrafen.Managers.Social.FacebookManager.Instance.IsAuthenticated ? Welrafen.Managers.Social.FacebookManager.Instance.User.GetAvatarUri() : "avatar_default";
                    }
                    else
                    {
                        item.PhotoURL = $"image://{profile.AvatarID}";
                    }
                }
            }

            if (itemName != item.Name || photoURL != item.PhotoURL)
            {
                TOHelper.UpdateNameAndPhoto(GameSession, InternalID, item.Name, item.PhotoURL);
            }
        }

        public List<Reward> GetReward(TournamentRewardTypes type)
        {
            var reward = GetCurrentLeague().Rewards.FirstOrDefault(r => r.Id == type);
            // Returns an empty list when the league has no reward with this type, so callers can
            // test Count instead of null.
            return reward == null ? new List<Reward>() : reward.GetRewards();
        }

        TournamentLeagueParams GetCurrentLeague()
        {
            // Matches the player's league uid. An unknown uid is logged and returns null, and
            // callers that read Rewards then throw.
            var league = TournamentConfig.Leagues.FirstOrDefault(l => l.Uid == GameSession.PlayerProgress.League);
            if (league == null)
            {
                Debug.LogError("Uknown league uid: " + GameSession.PlayerProgress.League);
            }

            return league;
        }

        private Action GetResultVisualActionForLeague()
        {
            return null;
        }

        public TOResultLeagueAction GetResultActionForLeague()
        {
            return TOResultLeagueAction.NONE;
        }

        protected override OfferEventSender GetEventSender()
        {
            return _sender;
        }

        public string ModulePrefabPath()
        {
            // BonusMatch tournaments get the bonus module prefab; every other type gets the color
            // one.
            var prefabPath = TournamentType == TournamentTypes.BonusMatch ? "Prefabs/UI/Tournament/ModuleBonus" : "Prefabs/UI/Tournament/ModuleColor";
            return prefabPath;
        }
    }
}
