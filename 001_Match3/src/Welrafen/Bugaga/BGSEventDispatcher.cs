/*
 * Routes game events to the statistics writers by their Type string. One StatsManager is built per
 * game session and shared by every per-table manager, so they all write through the same BGS
 * session wrapper. The level writer is created only when InitDataDependantStatManagers is called.
 * Until then it is null, so Saga start, win, loose, unlock, consumable and billing events need
 * that call first.
 */
using System;
using System.Diagnostics;

namespace Welrafen.Bugaga
{
	public class BGSEventDispatcher
	{
		private readonly StatsManager _statsManager;
		private readonly GameSession   _gs;
		private LevelsStatsManager             _levelStatsManager;
		private WinLossManager                       _winLossStatsManager;
		private OfferStatsManager              _offerStatsManager;
		private BankStatsManager               _bankStatsManager;
		private SubscriptionsStatsManager      _subscriptionsStatsManager;
		private ABTestsStatsManager            _abTestStatsManager;
		private ApplicationLoadingStatsManager _appLoadingStatsManager;
		private AdsStatsManager                _adsStatsManager;
		private TOStatsManager _toStatsManager;


		/// <summary>
		/// Exposes the shared session wrapper. It is read through StatsManager on each access and
		/// may be null.
		/// </summary>
		public StatSessionWrapper BGS => _statsManager.BGS;
		
		public BGSEventDispatcher(GameSession gs)
		{
			_statsManager = new StatsManager(gs);
			_gs            = gs;
			InitStatManagers();
		}

		/// <summary>
		/// Managers that need only the shared StatsManager, plus the session for win/loss, are
		/// built here during construction.
		/// </summary>
		private void InitStatManagers()
		{
			_offerStatsManager   = new OfferStatsManager(_statsManager);
			_bankStatsManager    = new BankStatsManager(_statsManager);
			_subscriptionsStatsManager = new SubscriptionsStatsManager(_statsManager);
			_abTestStatsManager = new ABTestsStatsManager(_statsManager);
			_winLossStatsManager = new WinLossManager(_gs, _statsManager);
			_appLoadingStatsManager = new ApplicationLoadingStatsManager(_statsManager);
			_adsStatsManager = new AdsStatsManager(_statsManager);
			_toStatsManager = new TOStatsManager(_statsManager);
		}

		public void InitDataDependantStatManagers()
		{
			_levelStatsManager = new LevelsStatsManager(_gs, _statsManager);
		}

		public void RequestAdvertisingIdentifyer()
		{
			// Unity calls StatsManager.OnAdvertisingIdGot asynchronously once the advertising id
			// request completes.
			UnityEngine.Application.RequestAdvertisingIdentifierAsync(_statsManager.OnAdvertisingIdGot);
		}

		public void OnFacebookConnected(Managers.Social.FacebookManager manager)
		{
			_statsManager.OnFacebookConnected(manager);
		}

		public void OnApplicationPause(bool pauseState)
		{
			_statsManager.OnApplicationPause(pauseState);
		}

		public void DispatchEvent(BaseEvent e)
		{
			// Each case casts to the class that owns the constant, so an event's Type must match
			// its class.
			switch (e.Type)
			{
				case GameEvent.START_GAME:
					_statsManager.OnGameStart((GameEvent) e);
					break;
				case StartGameEvent.START:
					_winLossStatsManager.OnGameStarted((StartGameEvent) e);
					// Level rows are kept only for Saga games. A null context skips the level
					// writer through the null-conditional check.
					if (((StartGameEvent) e).match3Context?.Type == Match3.Match3ContextType.Saga)
					{
						_levelStatsManager.OnStartPlay((StartGameEvent) e);
					}
					break;
				case GameFinishedEvent.WIN:
					_winLossStatsManager.OnGameWin((GameFinishedEvent) e);
					if (((GameFinishedEvent) e).match3Context?.Type == Match3.Match3ContextType.Saga)
					{
						_levelStatsManager.OnGameWin((GameFinishedEvent) e);
					}
					_statsManager.OnWin((GameFinishedEvent) e);
					break;
				case GameFinishedEvent.LOOSE:
					_winLossStatsManager.OnGameLoose((GameFinishedEvent) e);
					if (((GameFinishedEvent) e).match3Context?.Type == Match3.Match3ContextType.Saga)
					{
						_levelStatsManager.OnLoose((GameFinishedEvent) e);
					}
					break;
				case GameFinishedEvent.UNLOCK:
					if (((GameFinishedEvent) e).match3Context?.Type == Match3.Match3ContextType.Saga)
					{
						_levelStatsManager.OnLevelUnlock((GameFinishedEvent) e);
					}
					break;
				case ConsumableChangedEvent.CHANGED:
					_winLossStatsManager.OnConsumableChange((ConsumableChangedEvent) e);
					_statsManager.OnRubyChanged((ConsumableChangedEvent) e);
					if (((ConsumableChangedEvent) e).match3Context?.Type == Match3.Match3ContextType.Saga)
					{
						_levelStatsManager.OnLiveChange((ConsumableChangedEvent) e);
					}
					break;
				case BillingEvent.SUCCEED:
					// Purchases always go to the level writer. It credits them to the active Saga
					// game or holds them until the next start.
					_levelStatsManager.MoneySpent((BillingEvent) e);
					break;
				// Action events share one Type and are told apart by runtime class. A class that
				// matches none of these branches is dropped without a log.
				case "ACTION_OCCURED":
					if (e is OfferEvent e2)
					{
						_offerStatsManager.OnAction(e2);
					}
					else if (e is BankEvent e3)
					{
						_bankStatsManager.OnAction(e3);
					}
					else if (e is SubscriptionEvent e5)
					{
						_subscriptionsStatsManager.OnAction(e5);
					}
					else if (e is ApplicationLoadingEvent e4)
					{
						_appLoadingStatsManager.OnAction(e4);
					}
					else if (e is ABTestEvent e1)
					{
						_abTestStatsManager.OnAction(e1);
					}
					else if (e is AdEvent e6)
					{
						_adsStatsManager.OnAction(e6);
					}
					else if (e is TOEvent e7)
					{
						_toStatsManager.OnAction(e7);
					}
					break;
				default:
					// Any other Type is reported as an error, including constants such as
					// GameEvent.MATCH.
					UnityEngine.Debug.LogError("Event not supported: " + e.Type);
					break;
			}
		}
	}
}
