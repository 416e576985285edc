/*
 * Uploads the whole player state to a server and, when the server reports a restorable state,
 * swaps it in and restarts the game. Uploads are triggered by the constructor, by a 10-minute
 * interval, by selected UI events and by Upload. Every trigger goes through Push, which throttles
 * to one upload per five minutes and defers extra triggers with a single timer. Load sends one
 * request at a time; its callbacks clear the in-flight state, check the signed response and hand
 * it to Process. A code 1 response leads to Restore, an alert, and Reload, which tears down
 * managers and restarts from the start scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Welrafen.Helpers;
using Welrafen.Helpers.JSON;
using Welrafen.Managers.Bundles;
using Welrafen.MCMU.Managers.LocaleManager;
using Events.UIEvents;
using LoadableContent.Core.Manifest;
using Loading;
using Newtonsoft.Json;
using Sounds;
using UI;
using UI.Alert;
using UI.LevelLoadingUI;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Utils;

namespace Controller
{
    /**
     * Offloads all state data to the server immediately on some state changing and occasionally by a schedule.
     *
     * Response status codes are:
     * 0 — state saved OK
     * 1 — state restore available
     * 2 — internal server error
     *
     * On status code 1 the client restores the lost state and reloads.
     */
    public class Saviour : UIEventSubscriber
    {
        /// <summary>
        /// Status value while normal periodic uploading is active.
        /// </summary>
        public const string ROUTINE = "routine";
        /// <summary>
        /// Status value set once a restored state has been applied and a reload is pending.
        /// </summary>
        public const string RESTORE = "restore";

        private readonly GameSession _session;

        /// <summary>
        /// Replaced by the deserialized server copy in Restore.
        /// </summary>
        private PlayerProgress _state;
        /// <summary>
        /// Unix milliseconds at which the last upload request was started; 0 means no upload yet or
        /// a forced one (see Upload).
        /// </summary>
        private long _update;

        /// <summary>
        /// Non-null while a request is in flight; Load does nothing until Cleanup resets it.
        /// </summary>
        private Coroutine _coroutine;
        /// <summary>
        /// The single deferred upload scheduled by Push; disposed and cleared in Cleanup.
        /// </summary>
        private IDisposable _timeout;
        private IDisposable _routine;

        /// <summary>
        /// Minimum gap between uploads: 5 minutes, i.e. 300000 ms.
        /// </summary>
        private static readonly long TIMEOUT = (long) TimeSpan.FromMinutes(5d).TotalMilliseconds;

        public string Status { get; private set; }

        public Saviour(GameSession session, PlayerProgress state)
        {
            _session = session;
            _state = state;

            // Every 10 minutes Push is called. Because 10 minutes exceeds TIMEOUT, this upload
            // normally starts at once unless a triggered upload began within the last five
            // minutes.
            _routine = Observable.Interval(TimeSpan.FromMinutes(10d)).Subscribe(x => Push());

            // _update is still 0 here, so this first Push starts an upload immediately.
            Push();
            Subscribe();

            Status = ROUTINE;
        }

        protected override void OnUiEvent(UIEventBase e)
        {
            // Uploads follow item count changes, finished games and an application resume event;
            // all other UI events are ignored.
            if (e is ItemCountChangedEvent || e is GameFinishEvent || e is ApplicationEvent ae && "ApplicationEvent.Resume".Equals(ae.Type))
            {
                Push();
            }
        }

        private void Push()
        {
            // Throttle: upload now if nothing was sent yet or the last start was over 300000 ms
            // ago. Example: last start at 1000000, now 1400000, gap 400000 > 300000, so Load runs.
            if (_update == 0L || TimeMachine.NowUnixMilliseconds(true) - _update > TIMEOUT)
            {
                Load();
            }
            else if (_timeout == null)
            {
                // Otherwise wait out the rest of the window, once. Example: last start at 1000000,
                // now 1120000, delay = 300000 - 1120000 + 1000000 = 180000 ms. Further Pushes
                // while this timer exists add nothing.
                _timeout = Observable.Timer(TimeSpan.FromMilliseconds(TIMEOUT - TimeMachine.NowUnixMilliseconds(true) + _update)).Subscribe(x => Load());
            }
        }

        private void Load()
        {
            // Only one request may be in flight; a call that arrives meanwhile is dropped.
            if (_coroutine == null)
            {
                // The same key/value parts are passed to both Query and Sign; SortedDictionary
                // gives them a fixed key order. saveID is sent as "0" while the initial tutorial
                // is still needed.
                SortedDictionary<string, string> parts = new SortedDictionary<string, string>
                {
                    {"vendorID", _session.VendorID},
                    {"stateID", _state.UserID},
                    {"saveID", _state.NeedInitialTutorial() ? "0" : $"{_state.SaveID}"},
                    {"facebookID", _state.facebookID},
                    {"version", Application.version},
                };

                // Body: the state serialized to compact JSON, encoded as UTF-8 and then Base64.
                string data = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonHelper.SerializeToString(_state, Formatting.None)));
                
                _coroutine = MainThreadDispatcher.StartCoroutine(Request(new Uri(GameServer.Config.SaviourURL + "/saviour").Query(parts).Sign(parts, data), data, OnLoadSuccess, OnLoadFailure));
                // The timestamp is taken when the request starts, not when it finishes, so the
                // throttle window runs from the start.
                _update = TimeMachine.NowUnixMilliseconds(true);
            }
        }

        /// <summary>
        /// Sends a POST and reports the response text to exactly one of the two callbacks.
        /// </summary>
        private static IEnumerator Request(Uri uri, string body, Action<string> onSuccess, Action<string> onFailure)
        {
            UnityWebRequest request = new UnityWebRequest(uri)
            {
                downloadHandler = new DownloadHandlerBuffer(),
                method = "POST"
            };
            
            // An empty body, as in admin requests, means no upload handler is attached.
            if (!string.IsNullOrEmpty(body))
            {
                request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(body));
            }
            
            request.SetRequestHeader("Content-Type", "text/plain");
            
            yield return request.SendWebRequest();
            
            // Any network error, HTTP error status or non-empty error string counts as failure;
            // the message holds the URI, the error and the response text.
            if (request.isNetworkError || request.isHttpError || !string.IsNullOrEmpty(request.error))
            {
                onFailure?.CallSafe(uri + "\nerror: " + request.error + ", " + request.downloadHandler.text);
            }
            else
            {
                onSuccess?.CallSafe(request.downloadHandler.text);
            }
        }

        private void OnLoadSuccess(string data)
        {
            Debug.Log("saviour success: " + data);
            
            // Cleanup runs before parsing, so even an error, bad signature or unparseable response
            // ends the in-flight state and cancels the deferred timer.
            Cleanup();
            
            if (!string.IsNullOrEmpty(data))
            {
                var response = JsonHelper.Deserialize<Response>(data);
                
                if (response != null)
                {
                    // A response with an error field is logged and not processed further.
                    if (!string.IsNullOrEmpty(response.error))
                    {
                        Debug.Log("internal server error");
                        return;
                    }
                    
                    // Responses whose signature does not match are discarded without effect.
                    if (!Verify(response))
                    {
                        Debug.Log("wrong signature");
                        return;
                    }
                    
                    Process(response);
                }
            }
        }

        private void OnLoadFailure(string info)
        {
            Debug.Log("saviour failure: " + info);
            Cleanup();
        }

        private void Cleanup()
        {
            _coroutine = null;

            if (_timeout != null)
            {
                _timeout.Dispose();
                _timeout = null;
            }
        }
        
        /// <summary>
        /// Rebuilds the signature from the response fields and compares it with sign.
        /// </summary>
        private static bool Verify(Response response)
        {
            if (string.IsNullOrEmpty(response.sign))
            {
                return false;
            }

            // The first character of sign is echoed back and also prefixes the hashed text. An
            // empty sign was already rejected above, so Substring(0, 1) has a character to take.
            var head = response.sign.Substring(0, 1);
            
            var sb = new StringBuilder(head);
            
            // Only fields that are present are appended, in the order code, saveID, data.
            if (response.code.HasValue)
            {
                sb.Append(response.code);
            }
            
            if (response.saveID.HasValue)
            {
                sb.Append(response.saveID);
            }
            
            if (!string.IsNullOrEmpty(response.data))
            {
                sb.Append(response.data);    
            }

            // The expected sign is that first character followed by the four characters at offset
            // 3 of the MD5 string of the built text.
            return response.sign == head + CommonUtils.GetMD5OfString(sb.ToString()).Substring(3, 4);
        }

        private void Restore(Response response)
        {
            // The old user, save and level values are kept only for the log line below.
            var userId = _state.UserID;
            var saveId = _state.SaveID;
            var currentLevelIndex = _state.Match3ProgressState?.currentLevelIndex ?? -1;
            // response.data carries Base64 of UTF-8 state text, the same encoding Load uses for
            // its body.
            _state = PlayerProgress.Deserialize(Encoding.UTF8.GetString(Convert.FromBase64String(response.data)));
            _state.SavePlayerProgress(true);
            
            Debug.Log($"saviour: state restore - userID: {userId} -> {_state.UserID}; saveID: {saveId} -> {_state.SaveID}, levelID: {currentLevelIndex} -> {_state.Match3ProgressState?.currentLevelIndex ?? -1}");
            
            // A LoadingParametersHolder on a DontDestroyOnLoad object carries the restored state
            // across the scene reload, with FastLoad set.
            GameObject go = new GameObject("LoadingParameters");
            go.AddComponent<LoadingParametersHolder>().Parameters = new LoadingParameters {State = _state, FastLoad = true};
            UnityEngine.Object.DontDestroyOnLoad(go);
            
            // The periodic upload is stopped so the old session stops pushing.
            _routine.Dispose();
            _routine = null;
            
            Debug.Log("saviour: alert");
            // A non-closable alert whose confirm action is Reload; the player can only continue by
            // reloading.
            UiManager.GetOrCreateUi<Alert>(_session).Initialize("popup.alert.saviour_msg", Reload).SetClosable(false).SetUndestructable().ShowWindow();
            Debug.Log("saviour: alert shown");

            Status = RESTORE;
        }

        /// <summary>
        /// Dispatches on the response code; a missing code is logged as malformed.
        /// </summary>
        private void Process(Response response)
        {
            if (response.code.HasValue)
            {
                switch (response.code.Value)
                {
                    case 0:
                        Debug.Log($"state saved: {_state.SaveID} -> {response.saveID}");
                        if (response.saveID.HasValue)
                        {
                            // Code 0 with a saveID hands the new save id to the command processor
                            // as a SaviourCommand; without a saveID only the log line is written.
                            _session.CommandProcessor.Execute(new SaviourCommand(response.saveID.Value));
                        }
                        break;
                    case 1:
                        Restore(response);
                        break;
                    case 2:
                        Debug.Log("internal server error");
                        break;
                    default:
                        Debug.Log("unknown code");
                        break;
                }
            }
            else
            {
                Debug.Log("malformed response");
            }
        }

        /// <summary>
        /// Tears down the running game: destroys the GameHolder and MainThreadDispatcher objects,
        /// disposes the managers, marks the session invalid and loads the GameStarter scene.
        /// </summary>
        private void Reload()
        {
            Debug.Log("saviour: reload");
            UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<GameHolder>().gameObject);
            UnityEngine.Object.Destroy(UnityEngine.Object.FindObjectOfType<MainThreadDispatcher>().gameObject);
            Reporter.Dispose();
            UiManager.Dispose();
            BundlesManager.Dispose();
            UIEventManager.Dispose();
            SoundController.Instance.Dispose();
            LocaleManager.Instance.Dispose();
            _session.Valid = false;
            SceneManager.LoadScene("GameStarter");
        }

        public void Upload()
        {
            // Clearing _update makes Push upload at once, unless a request is already in flight.
            _update = 0L;
            Push();
        }

        public void Enable()
        {
            AdminRequest("enable");
        }
        
        public void Disable()
        {
            AdminRequest("disable");
        }
        
        public void Delete()
        {
            AdminRequest("delete");
        }
        
        /// <summary>
        /// Sends vendorID and the method name to the admin endpoint with an empty body and without
        /// Sign; both outcomes are only logged.
        /// </summary>
        private void AdminRequest(string method)
        {
            SortedDictionary<string, string> parts = new SortedDictionary<string, string>
            {
                {"vendorID", _session.VendorID},
                {"method", method}
            };
            
            MainThreadDispatcher.StartCoroutine(Request(new Uri(GameServer.Config.SaviourURL + "/admin").Query(parts), string.Empty, data => Debug.Log("admin request: success"), info => Debug.Log("admin request: failure")));
        }
    }

    /// <summary>
    /// Fields are nullable so that a value the server left out can be told apart from zero.
    /// </summary>
    internal class Response
    {
        public long? code;
        public long? saveID;
        public string data;
        public string sign;
        public string error;
    }
}
