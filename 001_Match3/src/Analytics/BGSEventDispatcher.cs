/*
 * Routes analytics events from the game to a set of per-topic stat managers, all of which share
 * one StatsManager built from the GameSession. DispatchEvent switches on the event's Type string.
 * It then forwards the event to the win/loss, level, or core StatsManager handlers, or, for
 * "ACTION_OCCURED", to the manager that matches the event's runtime class. The level manager is
 * created separately in InitDataDependantStatManagers, so it must be called before any
 * Saga-context event or any billing event arrives. Platform callbacks (advertising id, Facebook
 * connection, pause) are passed straight through to the shared StatsManager.
 */
using System;
using Analytics.Events;
using Analytics.Managers;
using Welrafen.Managers.Social;
using UniRx;
using UnityEngine;

namespace Analytics
{
	public class BGSEventDispatcher
	{
		/// <summary>
		/// Single StatsManager handed to every sub-manager, so they all report into the same BGS
		/// session exposed by the BGS property.
		/// </summary>
		private readonly StatsManager _statsManager;

		private readonly GameSession _gs;

		/// <summary>
		/// Stays null until InitDataDependantStatManagers runs; every call on it in DispatchEvent
		/// relies on that having happened first.
		/// </summary>
		private LevelsStatsManager _levelStatsManager;

		private WinLossManager _winLossStatsManager;

		private OfferStatsManager _offerStatsManager;

		private BankStatsManager _bankStatsManager;

		private SubscriptionsStatsManager _subscriptionsStatsManager;

		private ABTestsStatsManager _abTestStatsManager;

		private ApplicationLoadingStatsManager _appLoadingStatsManager;

		private AdsStatsManager _adsStatsManager;

		private TOStatsManager _toStatsManager;

		public StatSessionWrapper BGS
		{
			get
			{
				return _statsManager.BGS;
			}
		}

		/// <summary>
		/// The StatsManager must exist before InitStatManagers, because each sub-manager takes it
		/// as a constructor argument.
		/// </summary>
		public BGSEventDispatcher(GameSession gs)
		{
			_statsManager = new StatsManager(gs);
			_gs = gs;
			InitStatManagers();
		}

		private void InitStatManagers()
		{
			_offerStatsManager = new OfferStatsManager(_statsManager);
			_bankStatsManager = new BankStatsManager(_statsManager);
			_subscriptionsStatsManager = new SubscriptionsStatsManager(_statsManager);
			_abTestStatsManager = new ABTestsStatsManager(_statsManager);
			_winLossStatsManager = new WinLossManager(_gs, _statsManager);
			_appLoadingStatsManager = new ApplicationLoadingStatsManager(_statsManager);
			_adsStatsManager = new AdsStatsManager(_statsManager);
			_toStatsManager = new TOStatsManager(_statsManager);
		}

		/// <summary>
		/// Kept out of the constructor so the caller can create the level manager once the data it
		/// depends on is ready.
		/// </summary>
		public void InitDataDependantStatManagers()
		{
			_levelStatsManager = new LevelsStatsManager(_gs, _statsManager);
		}

		/// <summary>
		/// Reports the advertising id to StatsManager.OnAdvertisingIdGot, either through Unity's
		/// async request or, on Android, by reading system settings directly.
		/// </summary>
		public void RequestAdvertisingIdentifyer()
		{
			// If Unity accepts the async request, the callback delivers the result; otherwise only
			// Android has a fallback, and other platforms report nothing.
			if (Application.RequestAdvertisingIdentifierAsync(_statsManager.OnAdvertisingIdGot) || Application.platform != RuntimePlatform.Android)
			{
				return;
			}
			string id = null;
			bool advertisingTrackingEnabled = false;
			string error = "";
			try
			{
				AndroidJavaObject @static = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaClass androidJavaClass = new AndroidJavaClass("android.provider.Settings$Secure");
				AndroidJavaObject androidJavaObject = @static.Call<AndroidJavaObject>("getContentResolver", new object[0]);
				// getInt is given a default of 2, so a missing setting yields tracking disabled;
				// only a stored value of 0 counts as enabled.
				advertisingTrackingEnabled = androidJavaClass.CallStatic<int>("getInt", new object[3] { androidJavaObject, "limit_ad_tracking", 2 }) == 0;
				id = androidJavaClass.CallStatic<string>("getString", new object[2] { androidJavaObject, "advertising_id" });
			}
			catch (Exception ex)
			{
				error = ex.Message;
			}
			// Runs even after an exception, passing a null id, tracking false and the exception
			// message, so the callback always fires on this path.
			_statsManager.OnAdvertisingIdGot(id, advertisingTrackingEnabled, error);
		}

		public void OnFacebookConnected(FacebookManager manager)
		{
			_statsManager.OnFacebookConnected(manager);
		}

		public void OnApplicationPause(bool pauseState)
		{
			_statsManager.OnApplicationPause(pauseState);
		}

		/// <summary>
		/// Cases are matched on the exact Type string; an unknown type is logged as an error, not
		/// thrown.
		/// </summary>
		public void DispatchEvent(BaseEvent e)
		{
			switch (e.Type)
			{
			case "GameEvent.START_GAME":
				_statsManager.OnGameStart((GameEvent)e);
				break;
			case "StartGameEvent.START":
				_winLossStatsManager.OnGameStarted((StartGameEvent)e);
				// The null-conditional means an event without a match3 context skips the level
				// manager but still reaches the win/loss manager.
				if (((StartGameEvent)e).match3Context?.Type == Match3.Match3ContextType.Saga)
				{
					_levelStatsManager.OnStartPlay((StartGameEvent)e);
				}
				break;
			case "GameFinishedEvent.WIN":
				_winLossStatsManager.OnGameWin((GameFinishedEvent)e);
				if (((GameFinishedEvent)e).match3Context?.Type == Match3.Match3ContextType.Saga)
				{
					_levelStatsManager.OnGameWin((GameFinishedEvent)e);
				}
				// Win is the only outcome also reported to the core StatsManager; loss and unlock
				// are not.
				_statsManager.OnWin((GameFinishedEvent)e);
				break;
			case "GameFinishedEvent.LOOSE":
				_winLossStatsManager.OnGameLoose((GameFinishedEvent)e);
				if (((GameFinishedEvent)e).match3Context?.Type == Match3.Match3ContextType.Saga)
				{
					_levelStatsManager.OnLoose((GameFinishedEvent)e);
				}
				break;
			case "GameFinishedEvent.UNLOCK":
				if (((GameFinishedEvent)e).match3Context?.Type == Match3.Match3ContextType.Saga)
				{
					_levelStatsManager.OnLevelUnlock((GameFinishedEvent)e);
				}
				break;
			case "ConsumableChangeEvent.CHANGED":
				_winLossStatsManager.OnConsumableChange((ConsumableChangedEvent)e);
				_statsManager.OnRubyChanged((ConsumableChangedEvent)e);
				if (((ConsumableChangedEvent)e).match3Context?.Type == Match3.Match3ContextType.Saga)
				{
					_levelStatsManager.OnLiveChange((ConsumableChangedEvent)e);
				}
				break;
			case "BillingEvent.SUCCEED":
				// No Saga check here, so a successful billing event needs _levelStatsManager to be
				// already initialised.
				_levelStatsManager.MoneySpent((BillingEvent)e);
				break;
			// All of these event classes share one Type string, so the runtime class picks the
			// manager; a class that matches none is silently ignored.
			case "ACTION_OCCURED":
				if (e is OfferEvent)
				{
					_offerStatsManager.OnAction((OfferEvent)e);
				}
				else if (e is BankEvent)
				{
					_bankStatsManager.OnAction((BankEvent)e);
				}
				else if (e is SubscriptionEvent)
				{
					_subscriptionsStatsManager.OnAction((SubscriptionEvent)e);
				}
				else if (e is ApplicationLoadingEvent)
				{
					_appLoadingStatsManager.OnAction((ApplicationLoadingEvent)e);
				}
				else if (e is ABTestEvent)
				{
					_abTestStatsManager.OnAction((ABTestEvent)e);
				}
				else if (e is AdEvent)
				{
					_adsStatsManager.OnAction((AdEvent)e);
				}
				else if (e is TOEvent)
				{
					_toStatsManager.OnAction((TOEvent)e);
				}
				break;
			default:
				Debug.LogError("Event not supported: " + e.Type);
				break;
			}
		}
	}
}
