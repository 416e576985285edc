/*
 * Fetches an event's content catalog and its hash from the static server as two GET requests that
 * run in parallel. Load builds both URLs from the device platform and the model's type and
 * template ID, then starts one coroutine per file. The callbacks share a counter, a failure flag
 * and one Result, so the caller's callback runs once, after both requests finish. Get sends one
 * text request and passes either the body or an error message to the matching callback.
 */
using Weldavo.Core.Extensions;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

namespace LoadableContent.Core
{
    /// <summary>
    /// Downloads a model's catalog and hash together and hands them back in one Result.
    /// </summary>
    public class CatalogLoader
    {
        private readonly GameSession _session;
        private readonly LCModel _model;

        public CatalogLoader(GameSession session, LCModel model)
        {
            _session = session;
            _model = model;
        }

        /// <summary>
        /// Calls onSuccess only if both downloads succeed, and otherwise calls onFailure exactly
        /// once. Example: the catalog succeeds first (counter 1) and the hash then fails (counter
        /// 2), so onFailure receives a Result whose Catalog is set and whose Hash is null.
        /// </summary>
        public void Load(System.Action<Result> onSuccess, System.Action<Result> onFailure)
        {
            Result result = new Result();
            // Both requests' callbacks capture these locals, so they act as state shared between
            // the two requests.
            int counter = 0;
            bool failed = false;
            string platform = string.Empty;
            // Maps the device's two-letter platform code to the folder name used in the URL; any
            // other code leaves the segment empty.
            switch (_session.DeviceManager.Platform)
            {
                case "an": platform = "Android"; break;
                case "io": platform = "iOS"; break;
                case "wi": platform = "StandaloneWindows"; break;
            }
            MainThreadDispatcher.StartCoroutine(Get(new System.Uri($"{GameServer.Config.StaticURL}/events/{_model.Type}/{_model.TemplateID}/{platform}/catalog.json"), catalog =>
            {
                result.Catalog = catalog;
                // Only the callback that finishes second reports, and it checks whether the other
                // request set failed.
                if (++counter == 2)
                {
                    if (failed)
                        onFailure?.Invoke(result);
                    else
                        onSuccess?.Invoke(result);
                }
            }, error =>
            {
                Debug.LogError($"Catalog Loader: [GET] {error}");
                // Set before the counter check, so that if this request finishes first, the second
                // callback still sees the failure.
                failed = true;
                if (++counter == 2)
                {
                    onFailure?.Invoke(result);
                }
            }));
            MainThreadDispatcher.StartCoroutine(Get(new System.Uri($"{GameServer.Config.StaticURL}/events/{_model.Type}/{_model.TemplateID}/{platform}/catalog.hash"), hash =>
            {
                result.Hash = hash;
                if (++counter == 2)
                {
                    if (failed)
                        onFailure?.Invoke(result);
                    else
                        onSuccess?.Invoke(result);
                }
            }, error =>
            {
                Debug.LogError($"Catalog Loader: [GET] {error}");
                failed = true;
                if (++counter == 2)
                {
                    onFailure?.Invoke(result);
                }
            }));
        }

        /// <summary>
        /// A request fails on a network error, an HTTP error status, or any non-empty error text,
        /// and the response body is added to the error message. The request uses a 10-second
        /// timeout.
        /// </summary>
        private static IEnumerator Get(System.Uri uri, System.Action<string> onSuccess, System.Action<string> onFailure)
        {
            Debug.Log($"Catalog Loader: [GET] {uri}");
            UnityWebRequest request = new UnityWebRequest(uri)
            {
                downloadHandler = new DownloadHandlerBuffer(),
                method = UnityWebRequest.kHttpVerbGET,
                timeout = 10
            };
            request.SetRequestHeader("Content-Type", "text/plain");
            yield return request.SendWebRequest();
            if (request.isNetworkError || request.isHttpError || !string.IsNullOrEmpty(request.error))
            {
                onFailure.CallSafe($"{uri}\nerror: {request.error}, {request.downloadHandler.text}");
            }
            else
            {
                onSuccess.CallSafe(request.downloadHandler.text);
            }
        }
    }

    /// <summary>
    /// Holds the two downloaded texts; a field stays null if its request failed.
    /// </summary>
    public class Result
    {
        public string Catalog;
        public string Hash;
    }
}
