/*
 * Builds one flat string-to-string parameter dictionary per analytics action and passes it to the
 * inherited SendRequest. Every request carries an "action" key naming the server operation, plus
 * that action's own fields. Integers are sent with ToString, and floats with two decimals in
 * invariant culture. Register and RegisterEx first set socialId, appVersion and socialNetwork and
 * call InitializeNewSession, so they belong before calls that send appVersion, such as payments.
 * The extended methods address a named table and encode key sets as comma-joined name=value text
 * through DictionaryToString.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using UniRx;


namespace Analytics {
  public class StatSession : StatService {
    /// <summary>
    /// Shared instance handed out by Create.
    /// </summary>
    private static StatSession instance = null;
    const string REGISTER_ACTION = "register";
    const string REGISTER_EX_ACTION = "registerEx";
    const string REGISTER_EX2_ACTION = "registerEx2";
    const string GAME_LOADED = "game_loaded";
    const string UPDATE_USER_ACTION = "update_user";
    const string UPDATE_EXTENDED_ACTION = "update_ex";
    const string INCREASE_EXTENDED_ACTION = "increase_ex";
    const string INSERT_EXTENDED_ACTION = "insert_ex";
    const string CREATE_EXTENDED_ACTION = "create_ex";
    const string UPDATE_EXTENDED_BATCH_ACTION = "update_ex_batch";
    const string INCREASE_USER_ACTION = "increase_user";
    const string UPDATE_USER_BALANCE = "update_user_balance";
    const string EXECUTE_BATCH = "execute_batch";
    const string SET_USER_ENV_ACTION = "user_environment";
    const string TRACK_DEEPLINK = "track_deeplink";
    const string TRACK_DEEPLINK_IO = "track_deeplink_io";

    const string PAYING = "paying";
    const string PAYMENTS = "payments";
    const string PAYMENTS_FOR_LAST_MONTH = "paymentsForLastMonth";

    const string QUEUE = "queue";

    public StatSession(string serverURL, string app, bool logging, string socialId, string socialNetwork) : base(serverURL, app, logging, socialId, socialNetwork) {
    }

    /// <summary>
    /// Only the first call constructs the instance; later calls return it and ignore their
    /// arguments.
    /// </summary>
    public static StatSession Create(string serverURL, string app, bool logging, string socialId, string socialNetwork) {
      if (instance == null) {
        instance = new StatSession(serverURL, app, logging, socialId, socialNetwork);
      }
      return instance;
    }

    /// <summary>
    /// The user fields are stored and a new session is initialised before the register request is
    /// built, so the request is sent in that fresh session.
    /// </summary>
    public void Register(string userId, string vendorId, string socialNetwork, int age, int sex, int abTest, string city, string country, string appVersion = "0.0.0") {
      this.socialId = userId;
      this.appVersion = appVersion;
      this.socialNetwork = socialNetwork;

      InitializeNewSession();

      // Dictionary.Add is used throughout, so each key appears once; null values such as a missing
      // city are allowed.
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("appName", application);
      parameters.Add("action", REGISTER_ACTION);
      parameters.Add("userId", userId);
      parameters.Add("vendorId", vendorId);
      parameters.Add("socialNetwork", socialNetwork);
      parameters.Add("age", age.ToString());
      parameters.Add("sex", sex.ToString());
      parameters.Add("abTest", abTest.ToString());
      parameters.Add("city", city);
      parameters.Add("country", country);

      SendRequest(parameters);
    }

    /// <summary>
    /// Same request as Register with an email added; the action name can be overridden and defaults
    /// to "registerEx".
    /// </summary>
    public void RegisterEx(string userId, string vendorId, string socialNetwork, int age, int sex, int abTest, string city, string country, string email, Action<Dictionary<string, object>> callback, string action = REGISTER_EX_ACTION, string appVersion = "0.0.0") {
      this.socialId = userId;
      this.appVersion = appVersion;
      this.socialNetwork = socialNetwork;

      InitializeNewSession();

      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("appName", application);
      parameters.Add("action", action);
      parameters.Add("userId", userId);
      parameters.Add("vendorId", vendorId);
      parameters.Add("socialNetwork", socialNetwork);
      parameters.Add("age", age.ToString());
      parameters.Add("sex", sex.ToString());
      parameters.Add("abTest", abTest.ToString());
      parameters.Add("city", city);
      parameters.Add("country", country);
      parameters.Add("email", email);
      
      SendRequest(parameters);

      // The callback does not wait for a server answer: after a one-second timer it receives a
      // dictionary built locally.
      if (callback != null) {
        Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(x => {
          try {
            Dictionary<string, object> user = new Dictionary<string, object>();
            // The inherited paying, payments and paymentsForLastMonth fields are reset to false, 0
            // and 0 and reported as they are, so the callback always sees a non-paying user.
            paying = false;
            payments = 0;
            paymentsForLastMonth = 0;
            user.Add(PAYING, paying);
            user.Add(PAYMENTS, payments);
            user.Add(PAYMENTS_FOR_LAST_MONTH, paymentsForLastMonth);

            callback(user);
          }
          catch (Exception e) {
            // Exceptions thrown inside the callback are caught and passed to DispatchError with
            // their message instead of escaping the timer.
            DispatchError("register ex callback", e.Message);
          }
        });
      }
    }

    /// <summary>
    /// Environment values are sent as given, unconverted, under the user_environment action.
    /// </summary>
    public void SetUserEnvironment(string userId, string os, string model, string screen_size, string total_ram) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", SET_USER_ENV_ACTION);
      parameters.Add("userId", userId);
      parameters.Add("os", os);
      parameters.Add("model", model);
      parameters.Add("screen_size", screen_size);
      parameters.Add("total_ram_size", total_ram);
      SendRequest(parameters);
    }

    /// <summary>
    /// These shortcuts all call UpdateValue or IncreaseValue without a table name, so no "table"
    /// key is sent.
    /// </summary>
    public void UpdateLevel(int value) {
      UpdateValue("level", value.ToString(), null);
    }

    public void UpdateExp(int value) {
      UpdateValue("exp", value.ToString(), null);
    }
    public void UpdateGold(int value) {
      UpdateValue("gold", value.ToString(), null);
    }
    public void UpdateMoney(int value) {
      UpdateValue("money", value.ToString(), null);
    }
    /// <summary>
    /// Sends an increase of 1 on "games" rather than an absolute value.
    /// </summary>
    public void IncreaseGames() {
      IncreaseValue("games", 1, null);
    }
    public void UpdateGames(int value) {
      UpdateValue("games", value.ToString(), null);
    }
    public void UpdateTutorialStep(int value) {
      UpdateValue("tutorial_step", value.ToString(), null);
    }
    public void UpdateCity(string value) {
      UpdateValue("city", value, null);
    }
    public void UpdateCountry(string value) {
      UpdateValue("country", value, null);
    }
    public void IncreaseWins() {
      IncreaseValue("wins", 1, null);
    }
    public void UpdateWins(int value) {
      UpdateValue("wins", value.ToString(), null);
    }

    /// <summary>
    /// Friends are joined with commas: ["a","b"] gives "a,b", and an empty list gives "". A null
    /// list makes string.Join throw.
    /// </summary>
    public void UpdateGameLoaded(List<string> playingFriends) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", GAME_LOADED);
      parameters.Add("friends", string.Join(",", playingFriends));

      SendRequest(parameters);
    }

    /// <summary>
    /// F2 with invariant culture always uses a dot and two decimals: 3.14159 is sent as "3.14"
    /// under any device locale.
    /// </summary>
    public void UpdateUserBalance(float value) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", UPDATE_USER_BALANCE);
      parameters.Add("balance", value.ToString("F2", CultureInfo.InvariantCulture));

      SendRequest(parameters);
    }

    /// <summary>
    /// Sets a single named field to a value; the "table" key is added only when tableName is
    /// non-null.
    /// </summary>
    public void UpdateValue(string name, string value, string tableName = null) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", UPDATE_USER_ACTION);
      parameters.Add("name", name);
      parameters.Add("value", value);
      if (tableName != null) {
        parameters.Add("table", tableName);
      }

      SendRequest(parameters);
    }


    /// <summary>
    /// Unlike UpdateValue, the table is always added, and the row is picked by the key set encoded
    /// through DictionaryToString.
    /// </summary>
    public void UpdateValueExtended(Dictionary<string, string> keys, string name, string value, string tableName) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", UPDATE_EXTENDED_ACTION);
      parameters.Add("name", name);
      parameters.Add("value", value);
      parameters.Add("table", tableName);
      parameters.Add("key", DictionaryToString(keys));

      SendRequest(parameters);
    }

    /// <summary>
    /// incValue is sent as text, so a negative number such as -2 is sent unchanged as "-2".
    /// </summary>
    public void IncreaseValue(string name, int incValue = 1, string tableName = null) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", INCREASE_USER_ACTION);
      parameters.Add("name", name);
      parameters.Add("value", incValue.ToString());
      if (tableName != null) {
        parameters.Add("table", tableName);
      }

      SendRequest(parameters);
    }

    /// <summary>
    /// Increase counterpart of UpdateValueExtended, with the same table and key encoding.
    /// </summary>
    public void IncreaseValueExtended(Dictionary<string, string> keys, string name, int value, string tableName) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", INCREASE_EXTENDED_ACTION);
      parameters.Add("name", name);
      parameters.Add("value", value.ToString());
      parameters.Add("table", tableName);
      parameters.Add("key", DictionaryToString(keys));

      SendRequest(parameters);
    }

    /// <summary>
    /// InsertExtended and CreateExtended differ only in the action name passed to DoExtended.
    /// </summary>
    public void InsertExtended(Dictionary<string, string> keys, string tableName) {
      DoExtended(keys, tableName, INSERT_EXTENDED_ACTION);
    }

    public void CreateExtended(Dictionary<string, string> keys, string tableName) {
      DoExtended(keys, tableName, CREATE_EXTENDED_ACTION);
    }

    /// <summary>
    /// Only the action, table and encoded key set are sent; the key dictionary carries all the row
    /// data.
    /// </summary>
    private void DoExtended(Dictionary<string, string> keys, string tableName, string action) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", action);
      parameters.Add("table", tableName);
      parameters.Add("key", DictionaryToString(keys));

      SendRequest(parameters);
    }

    /// <summary>
    /// Sends two encoded dictionaries: keys as "key" and conditions as "conditions", both in
    /// name=value form.
    /// </summary>
    public void UpdateExtended(Dictionary<string, string> keys, string tableName, Dictionary<string, string> conditions) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", UPDATE_EXTENDED_BATCH_ACTION);
      parameters.Add("table", tableName);
      parameters.Add("key", DictionaryToString(keys));
      parameters.Add("conditions", DictionaryToString(conditions));

      SendRequest(parameters);
    }


    /// <summary>
    /// The following one-field actions each send their id or tag under a fixed action name with no
    /// other data.
    /// </summary>
    public void AddTag(string tag) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", "add_tag");
      parameters.Add("tag", tag);

      SendRequest(parameters);
    }

    public void FeatureShow(string featureId) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", "feature_show");
      parameters.Add("feature_id", featureId);

      SendRequest(parameters);
    }

    public void FeatureConsume(string featureId) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", "feature_consume");
      parameters.Add("feature_id", featureId);

      SendRequest(parameters);
    }

    public void OfferShow(string offerId) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", "offer_show");
      parameters.Add("offer_id", offerId);

      SendRequest(parameters);
    }

    public void OfferBuy(string offerId) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", "offer_buy");
      parameters.Add("offer_id", offerId);

      SendRequest(parameters);
    }

    public void QuestOpened(string questId) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", "quest_opened");
      parameters.Add("quest_id", questId);

      SendRequest(parameters);
    }

    public void QuestCompleted(string quest_id) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", "quest_completed");
      parameters.Add("quest_id", quest_id);

      SendRequest(parameters);
    }

    public void EventOccured(string eventId) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", "event_occurred");
      parameters.Add("event_id", eventId);

      SendRequest(parameters);
    }

    /// <summary>
    /// Price and level are sent as integers converted to text; no version is attached, unlike the
    /// payment methods.
    /// </summary>
    public void RegisterPurchase(string type, int price, int level) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", "purchase");
      parameters.Add("purchase_type", type);
      parameters.Add("purchase_price", price.ToString());
      parameters.Add("purchase_level", level.ToString());
      
      SendRequest(parameters);
    }

    /// <summary>
    /// Like RegisterPurchase, under the purchaseEx action with an additional diamonds_price.
    /// </summary>
    public void RegisterPurchaseEx(string type, int price, int level, int diamondsPrice) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", "purchaseEx");
      parameters.Add("purchase_type", type);
      parameters.Add("purchase_price", price.ToString());
      parameters.Add("purchase_level", level.ToString());
      parameters.Add("diamonds_price", diamondsPrice.ToString());
      SendRequest(parameters);
    }

    public void RegisterPurchaseJoined(string type, int diamondsPrice, Dictionary<string, string> levelInfo) {
      // The transaction id is random, not derived from the purchase. A roll of 0.25 gives
      // 250000000, and the largest value of 1000000000 still fits in an int.
      int transID = (int)(UnityEngine.Random.Range(0.0f, 1.0f) * (1000 * 1000 * 1000));

      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", "purchase_joined");
      parameters.Add("type", type);
      parameters.Add("diamonds_price", diamondsPrice.ToString());
      parameters.Add("transactionID", transID.ToString());
      // appVersion is the value stored by the last Register or RegisterEx call.
      parameters.Add("version", appVersion);

      // levelInfo entries are merged in after the fixed keys.
      parameters.AddAllKVPFrom(levelInfo);

      SendRequest(parameters);
    }

    /// <summary>
    /// All four vote values are integers sent as text.
    /// </summary>
    public void RegisterVoteBuy(int type, int value, int price, int level) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", "vote_buy");
      parameters.Add("vote_buy_type", type.ToString());
      parameters.Add("vote_buy_value", value.ToString());
      parameters.Add("vote_buy_price", price.ToString());
      parameters.Add("vote_buy_level", level.ToString());

      SendRequest(parameters);
    }

    /// <summary>
    /// Both amounts use F2 invariant formatting: 4.5 becomes "4.50".
    /// </summary>
    public void RegisterPayment(string title, float usdAmount, string currency, float currencyAmount, int level) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", "payment");
      parameters.Add("title", title);
      parameters.Add("usd_amount", usdAmount.ToString("F2", CultureInfo.InvariantCulture));
      parameters.Add("currency", currency);
      parameters.Add("currency_amount", currencyAmount.ToString("F2", CultureInfo.InvariantCulture));
      parameters.Add("level", level.ToString());
      parameters.Add("version", appVersion);
      
      SendRequest(parameters);
    }

    /// <summary>
    /// Sends the same payment action as RegisterPayment plus the extended entries.
    /// </summary>
    public void RegisterPaymentEx(string title, float usdAmount, string currency, float currencyAmount, int level, Dictionary<string, string> extended) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", "payment");
      parameters.Add("title", title);
      parameters.Add("usd_amount", usdAmount.ToString("F2", CultureInfo.InvariantCulture));
      parameters.Add("currency", currency);
      parameters.Add("currency_amount", currencyAmount.ToString("F2", CultureInfo.InvariantCulture));
      parameters.Add("level", level.ToString());
      parameters.Add("version", appVersion);
      // Extended keys go in through Add, so a key matching a fixed one such as "level" or
      // "version" throws ArgumentException, and a null dictionary throws on Keys.
      foreach (string key in extended.Keys) {
        parameters.Add(key, extended[key]);
      }

      SendRequest(parameters);
    }

    /// <summary>
    /// Each list is joined with commas separately; the code does not check that the three lists
    /// have the same length.
    /// </summary>
    public void ExecuteBatch(List<string> actionsArr, List<string> namesArr, List<string> valuesArr) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", EXECUTE_BATCH);
      parameters.Add("actions", string.Join(",", actionsArr));
      parameters.Add("names", string.Join(",", namesArr));
      parameters.Add("values", string.Join(",", valuesArr));

      SendRequest(parameters);
    }

    public void TrackDeeplink(string deeplink) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", TRACK_DEEPLINK);
      parameters.Add("deeplink", deeplink);

      SendRequest(parameters);
    }

    /// <summary>
    /// Like TrackDeeplink, with the ifa value added.
    /// </summary>
    public void TrackDeeplinkIO(string deeplink, string ifa) {
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      parameters.Add("action", TRACK_DEEPLINK_IO);
      parameters.Add("deeplink", deeplink);
      parameters.Add("ifa", ifa);

      SendRequest(parameters);
    }

    /// <summary>
    /// Encodes a dictionary as "name=value" pairs joined by commas: {a:1, b:2} becomes "a=1,b=2",
    /// and an empty dictionary becomes "". Names and values are written as-is without escaping, so
    /// a comma or '=' inside them becomes part of the encoded text.
    /// </summary>
    private string DictionaryToString(Dictionary<string, string> keys) {
      List<string> keysArr = new List<string>();
      foreach (string key in keys.Keys) {
        keysArr.Add(key + '=' + keys[key]);
      }
      return string.Join(",", keysArr);
    }
  }
}
