/*
 * Builds string-keyed request dictionaries for a statistics server and hands each one to
 * SendRequest, inherited from StatService. Create keeps one shared instance. Register or
 * RegisterEx set the inherited user id, social network and app version fields, start a new session
 * and send a registration; later calls report user values, purchases, payments, quests, offers and
 * deeplinks. Every public method builds a fresh dictionary with an "action" entry naming the
 * operation plus its own fields. Numbers are turned into text, and floats get two decimals in
 * invariant culture. The Extended methods address a named table and flatten key sets into one
 * string with DictionaryToString.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;

namespace Welrafen.Bugaga
{
    public class StatSession : StatService
    {
        /// <summary>
        /// Shared instance filled by the first Create call; the public constructor can still build
        /// separate instances.
        /// </summary>
        private static StatSession instance;

        public StatSession(string serverURL, string app, bool logging, string socialId, string socialNetwork) : base(
            serverURL, app, logging, socialId, socialNetwork)
        {
        }

        /// <summary>
        /// Returns the cached instance if one exists, so the arguments to any call after the first
        /// are ignored: Create("a", ...) followed by Create("b", ...) both yield the session built
        /// for "a".
        /// </summary>
        public static StatSession Create(string serverURL, string app, bool logging, string socialId,
            string socialNetwork)
        {
            if (instance == null)
            {
                instance = new StatSession(serverURL, app, logging, socialId, socialNetwork);
            }

            return instance;
        }
        
        /// <summary>
        /// Overwrites the inherited socialId, appVersion and socialNetwork, runs
        /// InitializeNewSession, then sends the register action. appVersion is stored but not put
        /// in this request, and it becomes "0.0.0" when the caller omits it.
        /// </summary>
        public void Register(string userId, string vendorId, string socialNetwork, int age, int sex, int abTest, string city, string country, string appVersion = "0.0.0")
        {
            socialId = userId;
            this.appVersion = appVersion;
            this.socialNetwork = socialNetwork;

            InitializeNewSession();

            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("appName", application);
            needRequest.Add("action", REGISTER_ACTION);
            needRequest.Add("userId", userId);
            needRequest.Add("vendorId", vendorId);
            needRequest.Add("socialNetwork", socialNetwork);
            needRequest.Add("age", age.ToString());
            needRequest.Add("sex", sex.ToString());
            needRequest.Add("abTest", abTest.ToString());
            needRequest.Add("city", city);
            needRequest.Add("country", country);
            this.SendRequest(needRequest);
        }

        /// <summary>
        /// Follows the same sequence as Register, plus email and a caller-chosen action (registerEx
        /// by default). The callback never receives server data: one second after sending, a UniRx
        /// timer resets the inherited paying, payments and paymentsForLastMonth to false, 0 and 0,
        /// and passes those three values keyed by the PAYING, PAYMENTS and PAYMENTS_FOR_LAST_MONTH
        /// constants.
        /// </summary>
        public void RegisterEx(string userId, string vendorId, string socialNetwork, int age, int sex, int abTest, string city, string country, string email, Action<Dictionary<string, object>> callback, string action = REGISTER_EX_ACTION, string appVersion = "0.0.0")
        {
            socialId = userId;
            this.appVersion = appVersion;
            this.socialNetwork = socialNetwork;

            InitializeNewSession();

            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("appName", application);
            needRequest.Add("action", action);
            needRequest.Add("userId", userId);
            needRequest.Add("vendorId", vendorId);
            needRequest.Add("socialNetwork", socialNetwork);
            needRequest.Add("age", age.ToString());
            needRequest.Add("sex", sex.ToString());
            needRequest.Add("abTest", abTest.ToString());
            needRequest.Add("city", city);
            needRequest.Add("country", country);
            needRequest.Add("email", email);

            this.SendRequest(needRequest);

            if (callback != null)
            {
                // Observable.Timer emits once, so the callback runs a single time; with a null
                // callback no timer is scheduled at all.
                Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(x =>
                {
                    // Exceptions thrown here, including ones from the caller's callback, are
                    // caught and passed to DispatchError under the label "register ex callback"
                    // instead of escaping into the timer subscription.
                    try
                    {
                        Dictionary<string, object> retVal = new Dictionary<string, object>();
                        // These writes replace whatever payment state the instance held before,
                        // not just the values handed to the callback.
                        this.paying = false;
                        this.payments = 0;
                        this.paymentsForLastMonth = 0;
                        retVal.Add(PAYING, this.paying);
                        retVal.Add(PAYMENTS, this.payments);
                        retVal.Add(PAYMENTS_FOR_LAST_MONTH, this.paymentsForLastMonth);

                        callback(retVal);
                    }
                    catch (Exception e)
                    {
                        this.DispatchError("register ex callback", e.Message);
                    }
                });
            }
        }

        /// <summary>
        /// Unlike the value updates, this request carries userId explicitly and has no appName;
        /// total_ram is sent under the key "total_ram_size".
        /// </summary>
        public void SetUserEnvironment(string userId, string os, string model, string screen_size, string total_ram)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", SET_USER_ENV_ACTION);
            needRequest.Add("userId", userId);
            needRequest.Add("os", os);
            needRequest.Add("model", model);
            needRequest.Add("screen_size", screen_size);
            needRequest.Add("total_ram_size", total_ram);
            this.SendRequest(needRequest);
        }

        /// <summary>
        /// UpdateLevel through UpdateWins are shortcuts over UpdateValue and IncreaseValue for
        /// fixed field names with a null table, so no "table" entry is sent.
        /// </summary>
        public void UpdateLevel(int value)
        {
            this.UpdateValue("level", value.ToString(), null);
        }

        public void UpdateExp(int value)
        {
            this.UpdateValue("exp", value.ToString(), null);
        }

        public void UpdateGold(int value)
        {
            this.UpdateValue("gold", value.ToString(), null);
        }

        public void UpdateMoney(int value)
        {
            this.UpdateValue("money", value.ToString(), null);
        }

        /// <summary>
        /// Sends an increase of 1 for games, whereas UpdateGames sends an absolute value.
        /// </summary>
        public void IncreaseGames()
        {
            this.IncreaseValue("games", 1, null);
        }

        public void UpdateGames(int value)
        {
            this.UpdateValue("games", value.ToString(), null);
        }

        public void UpdateTutorialStep(int value)
        {
            this.UpdateValue("tutorial_step", value.ToString(), null);
        }

        public void UpdateCity(string value)
        {
            this.UpdateValue("city", value, null);
        }

        public void UpdateCountry(string value)
        {
            this.UpdateValue("country", value, null);
        }

        public void IncreaseWins()
        {
            this.IncreaseValue("wins", 1, null);
        }

        public void UpdateWins(int value)
        {
            this.UpdateValue("wins", value.ToString(), null);
        }

        /// <summary>
        /// Friends are comma-joined, so ["a","b"] becomes "a,b" and an empty list becomes "". A
        /// null list makes String.Join throw ArgumentNullException before anything is sent.
        /// </summary>
        public void UpdateGameLoaded(List<string> playingFriends)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", GAME_LOADED);
            needRequest.Add("friends", String.Join(",", playingFriends));
            this.SendRequest(needRequest);
        }

        public void UpdateUserBalance(float value)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", UPDATE_USER_BALANCE);
            // Always two decimals with a '.' separator, whatever the device culture: 3.5f becomes
            // "3.50".
            needRequest.Add("balance", value.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
            this.SendRequest(needRequest);
        }

        /// <summary>
        /// Sets the named field to value. The "table" entry is added only for a non-null tableName,
        /// so the default call sends just action, name and value.
        /// </summary>
        public void UpdateValue(string name, string value, string tableName = null)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>
            {
                { "action", UPDATE_USER_ACTION },
                { "name", name },
                { "value", value }
            };
            if (tableName != null)
            {
                needRequest.Add("table", tableName);
            }

            this.SendRequest(needRequest);
        }

        /// <summary>
        /// Unlike UpdateValue, "table" is always added here. keys is flattened into a single "key"
        /// string, so {"id":"7"} becomes "id=7".
        /// </summary>
        public void UpdateValueExtended(Dictionary<string, string> keys, string name, string value, string tableName)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", UPDATE_EXTENDED_ACTION);
            needRequest.Add("name", name);
            needRequest.Add("value", value);
            needRequest.Add("table", tableName);
            needRequest.Add("key", DictionaryToString(keys));
            this.SendRequest(needRequest);
        }

        /// <summary>
        /// incValue is sent as text, so IncreaseValue("wins") sends value "1"; a negative incValue
        /// is passed through unchanged.
        /// </summary>
        public void IncreaseValue(string name, int incValue = 1, string tableName = null)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>
            {
                {"action", INCREASE_USER_ACTION},
                {"name", name},
                {"value", incValue.ToString()}
            };
            if (tableName != null)
            {
                needRequest.Add("table", tableName);
            }

            SendRequest(needRequest);
        }
        
        public void IncreaseValueExtended(Dictionary<string, string> keys, string name, int value, string tableName)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", INCREASE_EXTENDED_ACTION);
            needRequest.Add("name", name);
            needRequest.Add("value", value.ToString());
            needRequest.Add("table", tableName);
            needRequest.Add("key", DictionaryToString(keys));
            this.SendRequest(needRequest);
        }

        /// <summary>
        /// InsertExtended and CreateExtended differ only in the action name that DoExtended puts in
        /// the request.
        /// </summary>
        public void InsertExtended(Dictionary<string, string> keys, string tableName)
        {
            DoExtended(keys, tableName, INSERT_EXTENDED_ACTION);
        }

        public void CreateExtended(Dictionary<string, string> keys, string tableName)
        {
            DoExtended(keys, tableName, CREATE_EXTENDED_ACTION);
        }

        void DoExtended(Dictionary<string, string> keys, string tableName, string action)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", action);
            needRequest.Add("table", tableName);
            needRequest.Add("key", DictionaryToString(keys));
            this.SendRequest(needRequest);
        }

        /// <summary>
        /// keys and conditions both go through DictionaryToString, giving two comma-joined strings
        /// of name=value pairs.
        /// </summary>
        public void UpdateExtended(Dictionary<string, string> keys, string tableName,
            Dictionary<string, string> conditions)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", UPDATE_EXTENDED_BATCH_ACTION);
            needRequest.Add("table", tableName);
            needRequest.Add("key", DictionaryToString(keys));
            needRequest.Add("conditions", DictionaryToString(conditions));
            this.SendRequest(needRequest);
        }

        /// <summary>
        /// AddTag through EventOccured each send a literal action name with one id field.
        /// </summary>
        public void AddTag(string tag)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", "add_tag");
            needRequest.Add("tag", tag);
            this.SendRequest(needRequest);
        }

        public void FeatureShow(string featureId)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", "feature_show");
            needRequest.Add("feature_id", featureId);
            this.SendRequest(needRequest);
        }

        public void FeatureConsume(string featureId)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", "feature_consume");
            needRequest.Add("feature_id", featureId);
            this.SendRequest(needRequest);
        }

        public void OfferShow(string offerId)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", "offer_show");
            needRequest.Add("offer_id", offerId);
            this.SendRequest(needRequest);
        }

        public void OfferBuy(string offerId)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", "offer_buy");
            needRequest.Add("offer_id", offerId);
            this.SendRequest(needRequest);
        }

        public void QuestOpened(string questId)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", "quest_opened");
            needRequest.Add("quest_id", questId);
            this.SendRequest(needRequest);
        }

        public void QuestCompleted(string quest_id)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", "quest_completed");
            needRequest.Add("quest_id", quest_id);
            this.SendRequest(needRequest);
        }

        public void EventOccured(string eventId)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", "event_occurred");
            needRequest.Add("event_id", eventId);
            this.SendRequest(needRequest);
        }

        /// <summary>
        /// Sends "purchase"; RegisterPurchaseEx sends "purchaseEx" with the same fields plus
        /// diamonds_price.
        /// </summary>
        public void RegisterPurchase(string type, int price, int level)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", "purchase");
            needRequest.Add("purchase_type", type);
            needRequest.Add("purchase_price", price.ToString());
            needRequest.Add("purchase_level", level.ToString());
            this.SendRequest(needRequest);
        }

        public void RegisterPurchaseEx(string type, int price, int level, int diamondsPrice)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", "purchaseEx");
            needRequest.Add("purchase_type", type);
            needRequest.Add("purchase_price", price.ToString());
            needRequest.Add("purchase_level", level.ToString());
            needRequest.Add("diamonds_price", diamondsPrice.ToString());
            this.SendRequest(needRequest);
        }

        public void RegisterPurchaseJoined(string type, int diamondsPrice, Dictionary<string, string> levelInfo)
        {
            // Random.Range(0f, 1f) can return either end, so rnd lies in 0..1,000,000,000, which
            // fits in int; 0.25 gives 250000000. The value is random, not counted, so two
            // purchases can get the same one.
            int rnd = (int)(1e9f * UnityEngine.Random.Range(0f, 1f));
            var needRequest = new Dictionary<string, string>
            {
                {"action", "purchase_joined"},
                {"type", type},
                {"diamonds_price", diamondsPrice.ToString()},
                {"transactionID", rnd.ToString()},
                {"version", appVersion},
            };
            needRequest.AddAllKVPFrom(levelInfo);
            SendRequest(needRequest);
        }

        public void RegisterVoteBuy(int type, int value, int price, int level)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", "vote_buy");
            needRequest.Add("vote_buy_type", type.ToString());
            needRequest.Add("vote_buy_value", value.ToString());
            needRequest.Add("vote_buy_price", price.ToString());
            needRequest.Add("vote_buy_level", level.ToString());
            this.SendRequest(needRequest);
        }

        /// <summary>
        /// Both amounts use two decimals in invariant culture, so usdAmount 0.99f gives "0.99";
        /// version comes from the stored appVersion.
        /// </summary>
        public void RegisterPayment(string title, float usdAmount, string currency, float currencyAmount, int level)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", "payment");
            needRequest.Add("title", title);
            needRequest.Add("usd_amount", usdAmount.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
            needRequest.Add("currency", currency);
            needRequest.Add("currency_amount", currencyAmount.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
            needRequest.Add("level", level.ToString());
            needRequest.Add("version", appVersion);
            this.SendRequest(needRequest);
        }

        /// <summary>
        /// Sends the same "payment" action as RegisterPayment plus every entry of extended.
        /// Dictionary.Add throws ArgumentException if extended repeats a key already set here, such
        /// as "level" or "version", and a null extended fails at extended.Keys; in either case
        /// nothing is sent.
        /// </summary>
        public void RegisterPaymentEx(string title, float usdAmount, string currency, float currencyAmount, int level, Dictionary<string, string> extended)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", "payment");
            needRequest.Add("title", title);
            needRequest.Add("usd_amount", usdAmount.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
            needRequest.Add("currency", currency);
            needRequest.Add("currency_amount", currencyAmount.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
            needRequest.Add("level", level.ToString());
            needRequest.Add("version", appVersion);
            foreach (var key in extended.Keys)
            {
                needRequest.Add(key, extended[key]);
            }

            this.SendRequest(needRequest);
        }

        /// <summary>
        /// Each list is joined with commas on its own, so actions ["a","b"] becomes "a,b". Nothing
        /// here checks that the three lists have equal length or that entries contain no commas.
        /// </summary>
        public void ExecuteBatch(List<string> actionsArr, List<string> namesArr, List<string> valuesArr)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", EXECUTE_BATCH);
            needRequest.Add("actions", String.Join(",", actionsArr));
            needRequest.Add("names", String.Join(",", namesArr));
            needRequest.Add("values", String.Join(",", valuesArr));
            SendRequest(needRequest);
        }

        public void TrackDeeplink(string deeplink)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", TRACK_DEEPLINK);
            needRequest.Add("deeplink", deeplink);
            this.SendRequest(needRequest);
        }
        
        /// <summary>
        /// Works like TrackDeeplink but uses its own action and adds an "ifa" field.
        /// </summary>
        public void TrackDeeplinkIO(string deeplink, string ifa)
        {
            Dictionary<string, string> needRequest = new Dictionary<string, string>();
            needRequest.Add("action", TRACK_DEEPLINK_IO);
            needRequest.Add("deeplink", deeplink);
            needRequest.Add("ifa", ifa);
            this.SendRequest(needRequest);
        }

        /// <summary>
        /// Flattens a dictionary to "k1=v1,k2=v2" in the dictionary's enumeration order; an empty
        /// dictionary yields "". Nothing is escaped, so a ',' or '=' inside a key or value looks
        /// the same as the separators.
        /// </summary>
        private string DictionaryToString(Dictionary<string, string> keys)
        {
            List<string> result = new List<string>();
            foreach (var key in keys.Keys)
            {
                result.Add(string.Concat(key, "=", keys[key]));
            }

            return string.Join(",", result);
        }

        /// <summary>
        /// Action names placed in the "action" entry of requests.
        /// </summary>
        private const string REGISTER_ACTION = "register";
        private const string REGISTER_EX_ACTION = "registerEx";
        private const string REGISTER_EX2_ACTION = "registerEx2";
        private const string GAME_LOADED = "game_loaded";
        private const string UPDATE_USER_ACTION = "update_user";
        private const string UPDATE_EXTENDED_ACTION = "update_ex";
        private const string INCREASE_EXTENDED_ACTION = "increase_ex";
        private const string INSERT_EXTENDED_ACTION = "insert_ex";
        private const string CREATE_EXTENDED_ACTION = "create_ex";
        private const string UPDATE_EXTENDED_BATCH_ACTION = "update_ex_batch";
        private const string INCREASE_USER_ACTION = "increase_user";
        private const string UPDATE_USER_BALANCE = "update_user_balance";
        private const string EXECUTE_BATCH = "execute_batch";
        private const string SET_USER_ENV_ACTION = "user_environment";
        private const string TRACK_DEEPLINK = "track_deeplink";
        private const string TRACK_DEEPLINK_IO = "track_deeplink_io";
        /// <summary>
        /// Keys of the dictionary RegisterEx passes to its callback.
        /// </summary>
        private const string PAYING = "paying";
        private const string PAYMENTS = "payments";
        private const string PAYMENTS_FOR_LAST_MONTH = "paymentsForLastMonth";
        private const string QUEUE = "queue";
    }
}
