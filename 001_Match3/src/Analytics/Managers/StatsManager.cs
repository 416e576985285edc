/*
 * Owns the single stats session that the other managers reach through BGS, and registers the user
 * at construction and again on every resume. It sends install attribution, advertising ids,
 * deeplinks, payments and ruby spending to that session as profile values or extended-table rows.
 * Most writes use BGS?., so calls made without a session are dropped. On iOS, the deeplink and the
 * advertising id must both arrive, in either order, before the combined deeplink call is made.
 */
using System;
using System.Collections.Generic;
using Analytics.Events;
using Welrafen.Managers.Social;
using Match3;
using UnityEngine;
using Utils;

namespace Analytics.Managers
{
	public class StatsManager
	{
		private const string GAID_TABLE = "gaid";
		private const string IFA_TABLE = "ifa";
		private const string ATTRIBUTION_INSTALL = "attribution_install";
		
		private readonly GameSession _gameSession;

		public StatSessionWrapper BGS { get; private set;}

		private string _refOnStart;
		
		private string _deeplink;
		private bool _deeplinkLoaded;
		private string _ifa;
		private bool _ifaLoaded;

		private DeviceManager DeviceManager
		{
			get { return _gameSession.DeviceManager; }
		}
		
		private string SocialNetwork
		{
			get { return global::DeviceManager.OS; }
		}

		private string UserId
		{
			get { return _gameSession.UserId; }
		}

		private string VendorId
		{
			get { return _gameSession.VendorID; }
		}

		public StatsManager(GameSession gs)
		{
			_gameSession = gs;
			// The session has to exist before the version value below is written, otherwise that
			// write is dropped.
			ReloadBGS();
			
			UpdateValue("version", DeviceManager.Version); // client version
			
			// Conversion data may already be present. If it is not, the handler subscribes and
			// removes itself after the first callback, so the referrer is sent once.
			if (!AppsFlyerTrackerCallbacks.isConversionDataGot)
			{
				AppsFlyerTrackerCallbacks.onConversionDataGot += OnConversionDataGot;
			}
			else
			{
				UpdateReferrer();
			}
		}

		public void OnApplicationPause(bool pauseState)
		{
			// Resuming, which is pauseState false, registers the user again.
			if (!pauseState)
			{
				ReloadBGS();
			}
		}

		void ReloadBGS()
		{
			var session = StatSession.Create(GameServer.Config.Config.bgs, "sytarex", false, UserId, DeviceManager.OS);
			
			// The wrapper and its environment are set only the first time, and later calls only
			// register again.
			if (BGS == null)
			{
				BGS = new StatSessionWrapper(session, true);
				BGS.Register(UserId, VendorId, SocialNetwork, 0, 0, 0, "", "", DeviceManager.Version);
				BGS.UpdateEnvironment(this.DeviceManager.Environment);
			}
			else
			{
				BGS.Register(UserId, VendorId, SocialNetwork, 0, 0, 0, "", "", DeviceManager.Version);
			}
		}

		//----------------- BGS for GAID

		public void OnAdvertisingIdGot(string advertisingId, bool trackingEnabled, string error)
		{
			if (BGS == null)
				return;
			if (!string.IsNullOrEmpty(error))
				return;
			// An id equal to the one stored in player progress is ignored. Each new id is saved
			// there before the platform-specific write.
			if (_gameSession.PlayerProgress.gaid == advertisingId)
				return;
			_gameSession.PlayerProgress.gaid = advertisingId;
			// On iOS the id is treated as an IFA and elsewhere as a GAID. OnGaid relies on the BGS
			// check above instead of its own check.
			if (DeviceManager.IsIOS)
				OnIFA(advertisingId, trackingEnabled);
			else
				OnGaid(advertisingId, trackingEnabled);
		}

		public void OnFacebookConnected(FacebookManager facebookManager)
		{
			UpdateValue("fb_id", facebookManager.User.Id);
		}

		//----------------- BGS for AppsFlyer

		private void OnConversionDataGot()
		{
			AppsFlyerTrackerCallbacks.onConversionDataGot -= OnConversionDataGot;
			UpdateReferrer();
		}

		private void UpdateReferrer()
		{
			UpdateValue("referrer", AppsFlyerTrackerCallbacks.installSource);

			var additionalKeys = AppsFlyerTrackerCallbacks.model.ToDictionary();

			additionalKeys.Add("user_fk", "$userID$");
			
			CreateExtended(additionalKeys, ATTRIBUTION_INSTALL);
		}

		private void SetCheater()
		{
			UpdateValue("cheater", "1");
		}

		private void UpdateValue(string field, string value)
		{
			BGS?.UpdateValue(field, value);
		}
		
		public void UpdateValueExtended(Dictionary<string, string> keys, string keyToUpdate, string value, string tableName)
		{
			BGS?.UpdateValueExtended(keys, keyToUpdate, value, tableName);
		}
		
		private void CreateExtended(Dictionary<string, string> keys, string table)
		{
			if (keys == null)
				return;
			BGS?.CreateExtended(keys, table);
		}

		public void IncreaseValueExtended(Dictionary<string, string> keys, string keyToIncrease,  int delta, string table)
		{
			if (keys == null)
				return;
			BGS?.IncreaseValueExtended(keys, keyToIncrease, delta, table);
		}

		public void EventOccured(string name)
		{
			BGS?.EventOccured(name);
		}

		public void TrackDeeplink(string deeplink)
		{
			// On iOS a deeplink is held until the IFA also arrives and is then sent with it. Other
			// platforms send the deeplink at once.
			if (DeviceManager.IsIOS)
			{
				_deeplink = deeplink;
				_deeplinkLoaded = true;
				TrackDeeplinkIo();
				return;
			}
			
			BGS?.TrackDeeplink(deeplink);
		}
		
		private void OnGaid(string gaid, bool lat)
		{
			// Writes the id, the flag and the OS version twice: once as a new gaid row, and once
			// as updates keyed only by user_fk.
			BGS.CreateExtended(new Dictionary<string, string>()
			{
				{"user_fk", "$userID$"},
				{GAID_TABLE, gaid},
				{"lat", lat.ToString()},
				{"android", DeviceManager.DeviceOSVersion}
			}, GAID_TABLE);

			var key = new Dictionary<string, string>()
			{
				{"user_fk", "$userID$"},
			};
			
			BGS.UpdateValueExtended(key, GAID_TABLE, gaid, GAID_TABLE);
			BGS.UpdateValueExtended(key, "lat", lat.ToString(), GAID_TABLE);
			BGS.UpdateValueExtended(key, "android", DeviceManager.DeviceOSVersion, GAID_TABLE);
		}

		private void OnIFA(string ifa, bool lat)
		{
			Debug.Log("ON IFA");
			
			// Always true when reached from OnAdvertisingIdGot, which calls this only on iOS.
			if (DeviceManager.IsIOS)
			{
				_ifa = ifa;
				_ifaLoaded = true;
				TrackDeeplinkIo();
			}

			BGS?.CreateExtended(new Dictionary<string, string>()
			{
				{"user_fk", "$userID$"},
				{IFA_TABLE, ifa},
				{"enabled", lat.ToString()},
				{"os", DeviceManager.DeviceOSVersion}
			}, IFA_TABLE);

			var key = new Dictionary<string, string>()
			{
				{"user_fk", "$userID$"},
			};
			
			BGS?.UpdateValueExtended(key, IFA_TABLE, ifa, IFA_TABLE);
			BGS?.UpdateValueExtended(key, "enabled", lat.ToString(), IFA_TABLE);
			BGS?.UpdateValueExtended(key, "os", DeviceManager.DeviceOSVersion, IFA_TABLE);
		}
		
		private void IncValue(string field)
		{
			BGS?.IncreaseValue(field);
		}
		
		private void TrackDeeplinkIo()
		{
			// Sends only after both the deeplink and the IFA have been received. Whichever arrives
			// second triggers the call, and each later deeplink or IFA sends it again.
			if (_deeplinkLoaded && _ifaLoaded)
			{
				BGS?.TrackDeeplinkIO(_deeplink, _ifa);
			}
		}

		public void OnGameStart(GameEvent e)
		{
			IncValue("games");
		}
		
		public void OnWin(GameFinishedEvent e)
		{
			IncValue("wins");
		}

		public void OnBillingSucceed(BillingEvent e)
		{
			var extra = new Dictionary<string, string>()
			{
				{"orderID", e.OrderID},
				{"purchaseTime", e.PurchaseTime.ToString()},
			};
			
			// The order id and purchase time travel as extra fields next to the product and the
			// USD and local amounts.
			BGS?.RegisterPaymentEx(e.ProductID, e.USDValue, e.Currency, e.Value, 0, extra);
		}
		
		public void OnRubyChanged(ConsumableChangedEvent e)
		{
			if (BGS == null)
				return;
			if (e.consumableType != Constants.Items.Ruby)
				return;
			// gold is written for every ruby change, gain or spend, before the checks that apply
			// only to spending.
			UpdateValue("gold", e.currentValue.ToString());

			var delta = e.Delta;
			if (delta >= 0)
				return;
			var model = e.model;
			if (model == null)
			{
				Debug.LogError("No ruby purchase data, delta = " + delta);
				return;
			}

			ILevelStructure level;
			int levelIndexInProgress;
			// Without a game context, the spend is tied to the level that progress points at,
			// treated as saga.
			if (e.match3Context == null)
			{
				level = (ILevelStructure)_gameSession.Match3LevelsProvider.GetLevel(_gameSession.PlayerProgress.Match3ProgressState); 
				level.SetContextType(Match3ContextType.Saga);
				levelIndexInProgress = _gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex;
			}
			else
			{
				level = e.match3Context.LevelStructure;
				levelIndexInProgress = e.match3Context.LevelIndInProgress;
			}
			
			// Delta is negative, so -delta is the amount spent; a previous value of 50 and a
			// current value of 30 register 20.
			BGS?.RegisterPurchaseJoined(model.id, -delta, GetLevelInfo(levelIndexInProgress ,level as Match3LevelStructure ));
		}
		
		/// <summary>
		/// Holds the same level fields as the user_level key, but under the names level and
		/// level_version.
		/// </summary>
		private Dictionary<string, string> GetLevelInfo(int levelIndexInProgress, Match3LevelStructure levelStructure)
		{
			return new Dictionary<string, string>()
			{
				{"level", levelIndexInProgress.ToString()},
				{"level_des", levelStructure.GetLevelInd().ToString()},
				{"level_version", levelStructure.GetVersion().ToString()},
				{"group_id", levelStructure.GetGroupId()}
			};
		}
	}
}
