/*
 * Facade over StatSession that forwards each call only while Active is true, so analytics can be
 * switched off without changing callers. It remembers the user id from the last active register
 * call and reuses it for environment updates. Most methods are one-line pass-throughs that
 * sometimes fix a default argument.
 */
using System;
using System.Collections.Generic;

namespace Analytics
{
    public class StatSessionWrapper
    {
        /// <summary>
        /// The wrapped session that receives every forwarded call.
        /// </summary>
        private readonly StatSession _bgs;
        /// <summary>
        /// Set only by an active Register or RegisterEx; until then UpdateEnvironment forwards null
        /// as the user id.
        /// </summary>
        private string _userId;

        /// <summary>
        /// Returns the literal token "$userID$" rather than _userId; trackers put this same literal
        /// into their user_fk fields.
        /// </summary>
        public string Id => "$userID$";
        
        /// <summary>
        /// Settable at any time; calls made while false are dropped, not queued.
        /// </summary>
        public bool Active { get; set; }

        public StatSessionWrapper(StatSession bgs, bool track)
        {
            _bgs = bgs;
            Active = track;
        }

        /// <summary>
        /// When inactive, neither the user id is stored nor the session registered.
        /// </summary>
        public void Register(string userId, string vendorId, string socialNetwork, int age, int sex, int abTest, string city, string country, string appVersion)
        {
            if (!Active)
                return;

            _userId = userId;
            _bgs.Register(userId, vendorId, socialNetwork,  age, sex, abTest, city, country, appVersion);
        }

        /// <summary>
        /// The literal "registerEx" is passed as the action, the same value as StatSession's
        /// default.
        /// </summary>
        public void RegisterEx(string userId, string vendorId, string socialNetwork, int age, int sex, int abTest,
          string city, string country, string email, Action<Dictionary<string, object>> callback,
          string appVersion)
        {
            if (Active)
            {
              _userId = userId;
              _bgs.RegisterEx(userId, vendorId, socialNetwork, age, sex, abTest, city, country, email, callback, "registerEx", appVersion);
            }
            else
              callback?.Invoke(null);
        }

        /// <summary>
        /// Maps the environment fields os, model, size and totalMem onto SetUserEnvironment's
        /// parameters in that order.
        /// </summary>
        public void UpdateEnvironment(EnvironmentData environment)
        {
            if (Active)
                _bgs.SetUserEnvironment(_userId, environment.os, environment.model, environment.size, environment.totalMem);
        }

        public void UpdateGameLoaded(List<string> playingFriends)
        {
            if (Active)
                _bgs.UpdateGameLoaded(playingFriends);           
        }

        public void UpdateUserBalance(float userBalance)
        {
            if (Active)
                _bgs.UpdateUserBalance(userBalance);
        }

        /// <summary>
        /// diamondsPrice is passed as RegisterPurchase's price argument.
        /// </summary>
        public void RegisterPurchase(string purchaseID, int diamondsPrice, int userLevel)
        {
            if (Active)
                _bgs.RegisterPurchase(purchaseID, diamondsPrice, userLevel);            
        }

        public void RegisterPurchaseJoined(string purchaseID, int diamondsPrice, Dictionary<string, string> levelInfo)
        {
            if (Active)
                _bgs.RegisterPurchaseJoined(purchaseID, diamondsPrice, levelInfo);
        }

        public void IncreaseGames()
        {
            if (Active)
                _bgs.IncreaseGames();           
        }

        public void UpdateLevel(int level)
        {
            if (Active)
                _bgs.UpdateLevel(level);                 
        }

        /// <summary>
        /// Forwards without a table name, so the update targets no explicit table.
        /// </summary>
        public void UpdateValue(string key, string value)
        {
            if (Active)
                _bgs.UpdateValue(key, value);
        }

        /// <summary>
        /// The extended calls pass their dictionaries through unchanged; encoding happens in
        /// StatSession.
        /// </summary>
        public void CreateExtended(Dictionary<string, string> data,  string tableName)
        {
            if (Active)
                _bgs.CreateExtended(data, tableName);
        }

        public void InsertExtended(Dictionary<string, string> data, string tableName)
        {
            if (Active)
                _bgs.InsertExtended(data, tableName);
        }

        public void UpdateExtended(Dictionary<string, string> data, string tableName, Dictionary<string, string> conditions)
        {
            if (Active)
                _bgs.UpdateExtended(data, tableName, conditions);
        }

        public void IncreaseValueExtended(Dictionary<string, string> keys, string keyToIncrease, int value,
          string tableName)
        {
            if (Active)
                _bgs.IncreaseValueExtended(keys, keyToIncrease, value, tableName);
        }

        public void UpdateValueExtended(Dictionary<string, string> keys, string keyToUpdate, string value,
          string tableName)
        {
            if (Active)
                _bgs.UpdateValueExtended(keys, keyToUpdate, value, tableName);
        }

        /// <summary>
        /// Forwards with StatSession's default increment of 1 and no table.
        /// </summary>
        public void IncreaseValue(string key)
        {
            if (Active)
                _bgs.IncreaseValue(key);
        }

        public void EventOccured(string ev)
        {
            if (Active)
                _bgs.EventOccured(ev);
        }

        /// <summary>
        /// Arguments keep StatSession's order: price, level, then diamondsPrice.
        /// </summary>
        public void RegisterPurchaseEx(string purchaseFullID, int price, int level, int diamondsPrice)
        {
            if (Active)
                _bgs.RegisterPurchaseEx(purchaseFullID, price, level, diamondsPrice);
        }

        public void RegisterPayment(string title, float usd, string currency, float price, int level)
        {
            if (Active)
                _bgs.RegisterPayment(title, usd, currency, price, level);
        }

        /// <summary>
        /// details become the extended entries, so its keys must not repeat the fixed payment keys.
        /// </summary>
        public void RegisterPaymentEx(string title, float usd, string currency, float price, int level,
          Dictionary<string, string> details)
        {
            if (Active)
                _bgs.RegisterPaymentEx(title, usd, currency, price, level, details);
        }

        /// <summary>
        /// Both deeplink methods forward only while active, like the rest.
        /// </summary>
        public void TrackDeeplink(string deeplink)
        {
            if (Active)
                _bgs.TrackDeeplink(deeplink);
        }

        public void TrackDeeplinkIO(string deeplink, string ifa)
        {
            if (Active)
                _bgs.TrackDeeplinkIO(deeplink, ifa);
        }
    }
}
