/*
 * Feeds game analytics into the StatSessionWrapper held in BGS. The constructor builds or
 * re-registers the session, records the app version and hooks AppsFlyer so that the install
 * referrer and an attribution row are sent once conversion data is available. Public handlers for
 * game, billing, currency, advertising id and deeplink events turn each event into value updates
 * or extended-table rows, and most of them do nothing while BGS is null. On iOS, a deeplink is
 * sent only after both the link and the IFA have arrived.
 */
using System;
using System.Collections.Generic;
using Welrafen.Game.Balloon;
using Welrafen.Managers.Social;
using Welrafen.Psama;
using Welrafen.SceneControllers.Main;
using Welrafen.Story;
using Welrafen.Utils;
using Welrafen.Virality;
using Welrafen.Web;
using Claw.Web;
using Game.Web;
using GameModelsLib;
using GameServer;
using GameServer.Config;
using GameServer.Requests;
using GameServer.Responses;
using JetBrains.Annotations;
using Match3.Match3Game;
using Match3.Match3Game.interfaces;
using Match3.Match3Game.Task;
using TimeAndEnergy.Controller;
using TouchScript.Gestures;
using UnityEngine;
using Utils;


namespace Welrafen.Bugaga
{
    public class StatsManager
    {
        private const string GAID_TABLE = "gaid"; //google advertising id
        private const string IFA_TABLE = "ifa"; //ios
        private const string ATTRIBUTION_INSTALL = "attribution_install";

        private readonly GameSession _gameSession;
        /// <summary>
        /// The first ReloadBGS sets this and later calls never replace it, so every class reading
        /// it sees the same wrapper.
        /// </summary>
        public StatSessionWrapper BGS { get; private set; }

        private DeviceManager DeviceManager => _gameSession.DeviceManager;
        /// <summary>
        /// The OS string also serves as the social network value passed to Register.
        /// </summary>
        private string SocialNetwork => _gameSession.DeviceManager.OS;
        private string UserId => _gameSession.UserId;
        private string VendorId => _gameSession.VendorId;

        public StatsManager(GameSession gs)
        {
            _gameSession = gs;

            ReloadBGS();
            UpdateValue("version", DeviceManager.Version);

            // If conversion data has already arrived, the referrer is sent now; otherwise the
            // handler subscribes and sends it later.
            if (!AppsFlyerTrackerCallbacks.isConversionDataGot)
                AppsFlyerTrackerCallbacks.onConversionDataGot += OnConversionDataGot;
            else
                UpdateReferrer();
        }

        private string _refOnStart;

        #region lifecycle
        /// <summary>
        /// Only a resume (pauseState false) re-registers the user; pausing does nothing.
        /// </summary>
        public void OnApplicationPause(bool pauseState)
        {
            if (!pauseState) ReloadBGS();
        }

        /// <summary>
        /// On the first call it builds a wrapper and sends the environment; later calls only repeat
        /// Register on the existing wrapper with the same user and device data.
        /// </summary>
        private void ReloadBGS()
        {
            StatSession session = StatSession.Create(Config.bgs, "sytarex", false, UserId, DeviceManager.OS);
            if (BGS == null)
            {
                // first load
                BGS = new StatSessionWrapper(session, true);
                BGS.Register(
                    UserId, VendorId, SocialNetwork, 0, 0, 0, "", "", DeviceManager.Version
                );
                BGS.UpdateEnvironment(DeviceManager.Environment);
            }
            else
            {
                // return from second round session lifetime
                BGS.Register(
                    UserId, VendorId, SocialNetwork, 0, 0, 0, "", "", DeviceManager.Version
                );
            }
        }
        #endregion

        /// <summary>
        /// Ignores the id when BGS is missing, when an error is reported, or when the id matches
        /// the one saved in PlayerProgress.gaid, so an unchanged id is sent only once. The iOS id
        /// is stored in that same field.
        /// </summary>
        public void OnAdvertisingIdGot(string advertisingId, bool trackingEnabled, string error)
        {
            if (BGS == null)
                return;
            if (!string.IsNullOrEmpty(error))
                return;

            if (_gameSession.PlayerProgress.gaid == advertisingId)
                return;

            _gameSession.PlayerProgress.gaid = advertisingId;

            if (DeviceManager.IsIOS)
                OnIFA(advertisingId, trackingEnabled);
            else
                OnGaid(advertisingId, trackingEnabled);
        }

        public void OnFacebookConnected(FacebookManager facebookManager)
        {
            UpdateValue("fb_id", facebookManager.User.Id);
        }

        private void OnConversionDataGot()
        {
            // Unsubscribes first so that the referrer is sent only once per subscription.
            AppsFlyerTrackerCallbacks.onConversionDataGot -= OnConversionDataGot;

            UpdateReferrer();
        }

        private void UpdateReferrer()
        {
            UpdateValue("referrer", AppsFlyerTrackerCallbacks.installSource);

            // The attribution data becomes one row in the attribution table, tied to the user
            // through the placeholder that StatService replaces before sending.
            Dictionary<string, string> 
                keys = AppsFlyerTrackerCallbacks.model.ToDictionary();
            keys.Add("user_fk", StatService.USER_ID);
            CreateExtended(keys, ATTRIBUTION_INSTALL);
        }

        private void SetCheater()
        {
            UpdateValue("cheater", "1");
        }

        /// <summary>
        /// This helper and the value, extended-table and event helpers below drop the call when BGS
        /// is null; CreateExtended and IncreaseValueExtended also drop a null key set.
        /// </summary>
        private void UpdateValue(string field, string value)
        {
            if (BGS == null)
                return;

            BGS.UpdateValue(field, value);
        }

        public void UpdateValueExtended(Dictionary<string, string> keys, string keyToUpdate, string value, string tableName)
        {
            if (BGS == null)
                return;

            BGS.UpdateValueExtended(keys, keyToUpdate, value, tableName);
        }

        private void CreateExtended(Dictionary<string, string> keys, string table)
        {
            if (keys == null) return;
            if (BGS == null) return;

            BGS.CreateExtended(keys, table);
        }

        public void IncreaseValueExtended(Dictionary<string, string> keys, string keyToIncrease, int delta, string table)
        {
            if (keys == null) return;
            if (BGS == null) return;

            BGS.IncreaseValueExtended(keys, keyToIncrease, delta, table);
        }

        public void EventOccured(string name)
        {
            if (BGS == null)
                return;

            BGS.EventOccured(name);
        }

        #region deeplink tracking
        private string _deeplink;
        private bool _deeplinkLoaded = false;
        

        private string _ifa;
        private bool _ifaLoaded = false;

        /// <summary>
        /// On iOS, the link is held until the IFA also arrives, because TrackDeeplinkIO needs both;
        /// on other platforms it goes straight to BGS.
        /// </summary>
        public void TrackDeeplink(string deeplink)
        {
            if (DeviceManager.IsIOS)
            {
                _deeplink = deeplink;
                _deeplinkLoaded = true;
                TrackDeeplinkIo();
            }
            else
            {
                if (BGS == null)
                    return;
                
                BGS.TrackDeeplink(deeplink);
            }
        }

        /// <summary>
        /// Relies on OnAdvertisingIdGot having already checked BGS. It creates a row, then updates
        /// the same three columns keyed by user, so an existing row also receives the new values;
        /// lat is written as "True" or "False".
        /// </summary>
        private void OnGaid(string gaid, bool lat)
        {
            BGS.CreateExtended(new Dictionary<string, string>()
            {
                {"user_fk", StatService.USER_ID},
                {GAID_TABLE, gaid}
                , {"lat", lat.ToString()}
                ,{"android", DeviceManager.DeviceOSVersion}
            }, GAID_TABLE);

            Dictionary<string, string> keys = new Dictionary<string, string>()
            {
                {"user_fk", StatService.USER_ID},
            };

            BGS.UpdateValueExtended(keys, GAID_TABLE, gaid, GAID_TABLE);
            BGS.UpdateValueExtended(keys, "lat", lat.ToString(), GAID_TABLE);
            BGS.UpdateValueExtended(keys, "android", DeviceManager.DeviceOSVersion, GAID_TABLE);
        }
        
        /// <summary>
        /// First stores the IFA and retries the pending deeplink. It then writes the row and the
        /// column updates the same way OnGaid does, skipping them when BGS is null; the
        /// trackingEnabled flag goes into the enabled column.
        /// </summary>
        private void OnIFA(string ifa, bool lat)
        {
            Debug.Log("ON IFA");
            if (DeviceManager.IsIOS)
            {
                _ifa = ifa;
                _ifaLoaded = true;
                TrackDeeplinkIo();
            }
            
            if (BGS != null)
            {
                BGS.CreateExtended(new Dictionary<string, string>()
                {
                    {"user_fk", StatService.USER_ID},
                    {IFA_TABLE, ifa},
                    {"enabled", lat.ToString()},
                    {"os", DeviceManager.DeviceOSVersion}
                }, IFA_TABLE);
            }

            Dictionary<string, string> keys=new Dictionary<string, string>
            {
                {"user_fk", StatService.USER_ID},
            };
            BGS?.UpdateValueExtended(keys, IFA_TABLE, ifa, IFA_TABLE);

            BGS?.UpdateValueExtended(keys, "enabled", lat.ToString(), IFA_TABLE);

            BGS?.UpdateValueExtended(keys, "os", DeviceManager.DeviceOSVersion, IFA_TABLE);

        }

        private void IncValue(string field)
        {
            if (BGS == null)
                return;

            BGS.IncreaseValue(field);
        }

        /// <summary>
        /// Both TrackDeeplink and OnIFA call this, so whichever of the two arrives last sends the
        /// pair; any later call with both values loaded sends it again.
        /// </summary>
        void TrackDeeplinkIo()
        {
            if (_deeplinkLoaded && _ifaLoaded)
            {
                if (BGS == null)
                    return;
                BGS.TrackDeeplinkIO(_deeplink, _ifa);
            }
        }
        #endregion
        
        /// <summary>
        /// Each started level adds one to the games counter, and each win adds one to wins.
        /// </summary>
        public void OnGameStart(GameEvent e)
		{
            IncValue("games");
		}

		public void OnWin(GameFinishedEvent e)
		{
            IncValue("wins");
		}

        /// <summary>
        /// Sends the purchase, with the order id and purchase time as extra fields.
        /// </summary>
        public void OnBillingSucceed(BillingEvent e)
		{
            Dictionary<string, string> extra = new Dictionary<string, string>
            {
                {"orderID", e.OrderID},
                {"purchaseTime", e.PurchaseTime.ToString()}
            };
            BGS?.RegisterPaymentEx(e.ProductID, e.USDValue, e.Currency, e.Value, 0, extra);
		}

        /// <summary>
        /// Every ruby change updates the gold value, but only a spend (negative Delta) that comes
        /// with a model becomes a purchase row.
        /// </summary>
        public void OnRubyChanged(ConsumableChangedEvent e)
        {
            if (BGS == null) return;
            if (e.consumableType != Constants.Items.Ruby) return;
            UpdateValue("gold", e.currentValue.ToString());
            int delta = e.Delta;
            if (delta >= 0) return;
            ConsumableChangedModel data = e.model;
            if (data == null)
            {
                Debug.LogError("No ruby purchase data, delta = " + delta);
                return;
            }

            ILevelStructure levelStructure;
            int levelInd;
            // With no level context, the spend is tied to the saga level at the current progress,
            // and that level's structure is first switched to the saga context.
            if (e.match3Context == null)
            {
                levelStructure = _gameSession.Match3LevelsProvider
                    .GetLevel(_gameSession.PlayerProgress.Match3ProgressState);
                levelStructure.SetContextType(Match3.Match3ContextType.Saga);
                levelInd = _gameSession.PlayerProgress.Match3ProgressState.currentLevelIndex;
            }
            else
            {
                levelStructure = e.match3Context.LevelStructure;
                levelInd = e.match3Context.LevelNumInProgress;
            }

            // The spent amount is sent as a positive number: a Delta of -30 registers 30 under the
            // model's id.
            BGS.RegisterPurchaseJoined(data.id, -delta, GetLevelInfo(levelInd, levelStructure as Match3LevelStructure));
        }

        /// <summary>
        /// Expects a non-null Match3LevelStructure. The "level" value is the progress index, and
        /// "level_des" is the structure's own index.
        /// </summary>
        Dictionary<string, string> GetLevelInfo(int levelIndexInProgress, Match3LevelStructure levelStructure)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>{
                { "level", levelIndexInProgress.ToString() },
                { "level_des", levelStructure.GetLevelInd().ToString() },
                { "level_version", levelStructure.GetVersion().ToString() },
                { "group_id", levelStructure.GetGroupId() }
            };
            return parameters;
        }
    }
}
