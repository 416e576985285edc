// Stand-in for the Facebook SDK for Unity (Facebook.Unity): FB.Init initializes on a later frame and calls back;
// nobody is ever logged in (IsLoggedIn false, AccessToken.CurrentAccessToken null): a login answers a cancelled
// result, Graph API calls and app requests answer an error. App events and purchases are recorded (StandInLog)
// and printed, and sent nowhere. Callbacks run from the engine loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public enum OGActionType
    {
    }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public class AccessToken
    {
        private AccessToken()
        {
        }

        /// <summary>Nobody is logged in: there is no current token.</summary>
        public static AccessToken CurrentAccessToken => null;

        public string UserId { get; private set; }
    }

    internal sealed class StandInResult : ILoginResult, IGraphResult, IAppRequestResult
    {
        internal StandInResult(bool cancelled, string error)
        {
            Cancelled = cancelled;
            Error = error;
            RawResult = error == null
                ? "{\"cancelled\":" + (cancelled ? "true" : "false") + "}"
                : "{\"error\":{\"message\":\"" + error + "\"}}";
        }

        public string Error { get; }
        public string RawResult { get; }
        public bool Cancelled { get; }
        public AccessToken AccessToken => null;
    }

    public static class FB
    {
        private const string NotLoggedIn = "The user is not logged in to Facebook.";
        private static readonly List<string> _log = new List<string>();

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => false;

        /// <summary>What the game logged (app events, purchases, activations), in order; nothing is sent.</summary>
        public static IReadOnlyList<string> StandInLog => _log;

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            Debug.Log("FB.Init");
            EngineLoop.After(0f, () =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp() => Record("ActivateApp");

        public static void LogOut() => Debug.Log("FB.LogOut: nobody is logged in");

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Debug.Log("FB.LogInWithReadPermissions(" + string.Join(", ", permissions ?? Enumerable.Empty<string>()) + "): cancelled");
            Answer(callback, new StandInResult(true, null));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Debug.Log("FB.API " + method + " " + query + ": " + NotLoggedIn);
            Answer(callback, new StandInResult(false, NotLoggedIn));
        }

        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "",
            string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Debug.Log("FB.AppRequest(" + message + ", " + actionType + "): " + NotLoggedIn);
            Answer(callback, new StandInResult(false, NotLoggedIn));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null,
            IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            Debug.Log("FB.AppRequest(" + message + "): " + NotLoggedIn);
            Answer(callback, new StandInResult(false, NotLoggedIn));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null) =>
            Record("LogPurchase " + logPurchase + " " + currency + Describe(parameters));

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null) =>
            Record("LogAppEvent " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : "") + Describe(parameters));

        private static void Answer<T>(FacebookDelegate<T> callback, T result) where T : IResult
        {
            if (callback != null) EngineLoop.After(0f, () => callback(result));
        }

        private static void Record(string entry)
        {
            _log.Add(entry);
            Debug.Log("FB." + entry);
        }

        private static string Describe(Dictionary<string, object> parameters) =>
            parameters == null || parameters.Count == 0 ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}
