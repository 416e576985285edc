/*
 * Persists analytics requests and sends them in batches. A BGSObject, kept as JSON in a file,
 * holds a global seed, a session seed and id, a running action id and the unsent queue; the
 * constructor loads it once and it is rewritten after each change. SendRequest stamps those ids
 * onto a parameter set and queues it, and a two-second timer calls ProcessRequests, which posts
 * the whole queue as one request. A failed post puts its batch back and stops sending until
 * ResumeRequests is called.
 */
using System;
using System.Collections.Generic;
using Welrafen.Helpers.JSON;
using GameServer;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using Utils;
using Welrafen.Utils;


namespace Welrafen.Bugaga
{
	public class StatService  {

		/// <summary>
		/// Placeholder that may appear in queued values; ConcatParams replaces it with "0" just
		/// before a batch is sent.
		/// </summary>
		public const string USER_ID = "$userID$";

		const string BGS_SEED = "bgs_g_seed";
		const string BGS_SESSION_SEED = "bgs_s_seed";
        const string BGS_SESSION_ID = "bgs_s_id";
        const string BGS_ACTION_ID = "bgs_a_id";

        protected BGSObject bgsObject;
        private CallLaterBatcher saveBatcher;
        protected List<Dictionary<string, string>> requests;

        /// <summary>
        /// statserver URL.
        /// </summary>
        private string serviceURL;

        // now in request
        private bool requestInProgress = false;
        /// <summary>
        /// A failed post sets this and only ResumeRequests clears it; while it is true,
        /// ProcessRequests sends nothing and the queue keeps growing.
        /// </summary>
        private bool requestSuspended = false;

        private bool serverLogging;

        protected string application;
        protected string socialId;
        protected string socialNetwork;
        protected string appVersion;

        protected bool paying;
        protected int payments;
        protected int paymentsForLastMonth;


        public StatService(
            string serverURL, 
            string app, 
            bool logging, 
            string socialId,
            string socialNetwork
        )
        {
            // The endpoint is the given server root plus a fixed path, so a trailing slash on
            // serverURL would produce a double slash.
            serviceURL = serverURL + "/sytarex/user";
            application = app;

            serverLogging = logging;

            this.socialId = socialId;
            this.socialNetwork = socialNetwork;
            // Must exist before the stored queue is replayed below, because AddRequestToQueue
            // schedules a save through it.
            this.saveBatcher = new CallLaterBatcher(SaveQueue);

            // create bgs
            bgsObject = ReadSharedObject();
            if (bgsObject == null)
            {
                Debug.LogWarning("BGS OBJECT NULL");
                // First run: the seed is a random value scaled up to int.MaxValue, the session id
                // starts at 0 and the first action id is 1.
                bgsObject = new BGSObject()
                {
                    bgs_seed = (int) (UnityEngine.Random.Range(0f, 1f) * 2147483647),
                    bgs_session_id = 0,
                    bgs_action_id = 1
                };
            }

            // requests
            requests = new List<Dictionary<string, string>>();
            // Requests a previous run left unsent are re-queued in their stored order and go out
            // with the first batch.
            if (bgsObject.queue != null)
            {
                foreach (Dictionary<string, string> parameters in bgsObject.queue)
                {
                    AddRequestToQueue(parameters);
                }
            }

            // The subscription is not kept, so nothing here can stop the polling; the direct call
            // below sends any replayed queue without waiting two seconds.
            Observable.Interval(TimeSpan.FromMilliseconds(2000)).Subscribe(
                (x) => ProcessRequests()
            );
            ProcessRequests();
        }

        /// <summary>
        /// Draws a fresh session seed, increments the session id and saves. If the save fails, the
        /// in-memory values stay changed.
        /// </summary>
        protected void InitializeNewSession()
        {
            try
            {
                bgsObject.bgs_session_seed = (int) (UnityEngine.Random.Range(0f, 1f) * 2147483647);
                bgsObject.bgs_session_id++;
                SaveSharedObject();
            }
            catch (Exception e)
            {
                DispatchError("request", e.Message);
                return;
            }
        }

        protected void SaveSharedObject()
        {
            FileStorageUtils.SaveTextFile(Constants.BGSSharedObjectPath, JsonHelper.SerializeToString(bgsObject));
        }

        /// <summary>
        /// Returns null when the loaded text is null or empty, and the constructor then creates a
        /// fresh object.
        /// </summary>
        private BGSObject ReadSharedObject()
        {
            string bgsstring = FileStorageUtils.LoadTextFile(Constants.BGSSharedObjectPath);
            if (string.IsNullOrEmpty(bgsstring))
                return null;
            return JsonHelper.Deserialize<BGSObject>(bgsstring);
        }

		public int GlobalSeed()
		{
			return bgsObject.bgs_seed;
		}

		public int SessionSeed()
		{
			return bgsObject.bgs_session_seed;
		}

		public int SessionID()
		{
			return bgsObject.bgs_session_id;
		}

		public int ActionID()
		{
			return bgsObject.bgs_action_id;
		}

		/// <summary>
		/// Changes the caller's dictionary: Dictionary.Add throws if the dictionary already holds
		/// any of the four bgs keys, so pass a new set on every call.
		/// </summary>
		protected void SendRequest(Dictionary<string, string> parameters)
        {
            Debug.Log($"SEND REQUEST {JsonHelper.SerializeToString(parameters)}");
            parameters.Add(BGS_SEED, bgsObject.bgs_seed.ToString());
            parameters.Add(BGS_SESSION_ID, bgsObject.bgs_session_id.ToString());
            parameters.Add(BGS_SESSION_SEED, bgsObject.bgs_session_seed.ToString());
            // The request carries the action id as it was before the increment: if the stored id
            // is 5, this request is tagged 5 and the next one 6.
            parameters.Add(BGS_ACTION_ID, bgsObject.bgs_action_id.ToString());

            // If saving fails, the incremented id still stays in memory, so later requests in this
            // run still get distinct ids.
            try
            {
                bgsObject.bgs_action_id++;
                SaveSharedObject();
            }
            catch (Exception e)
            {
                DispatchError("request", e.Message);
            }

            AddRequestToQueue(parameters);
        }

        private void AddRequestToQueue(Dictionary<string, string> parameters)
        {
            requests.Add(parameters);
            saveBatcher.CallLater();
        }

        public void ResumeRequests()
        {
            requestSuspended = false;
        }

        /// <summary>
        /// Only one batch is in flight at a time: this method sets the in-progress flag, and the
        /// success or fault callback clears it.
        /// </summary>
        private void ProcessRequests()
        {
            try
            {
                if (requests.Count > 0 && !requestInProgress && !requestSuspended)
                {
                    requestInProgress = true;
                    // A copy is sent so that clearing the live list below cannot empty the batch
                    // the fault callback may need to restore.
                    ExecuteRequests(new List<Dictionary<string, string>>(requests));

                    Debug.LogWarning("CLEAR REQUESTS");
                    requests.Clear();
                    // Once SaveQueue has pointed bgsObject.queue at this same list, this save
                    // persists the now empty queue.
                    SaveSharedObject();
                }
            }
            catch (Exception e)
            {
                DispatchError("request", e.Message);
            }
        }


        private void ExecuteRequests(List<Dictionary<string, string>> requests)
        {
            try
            {
                Dictionary<string, string> requestParameters = CreateRequestParameters();
                requestParameters.Add("batchParams", ConcatParams(requests));

                if (serverLogging)
                    requestParameters.Add("log", "true");

                Request(requestParameters, OnRequestSuccess, GenerateOnRequestsFault(requests));
            }
            catch (Exception e)
            {
                DispatchError("request", e.Message);
            }
        }

        private Dictionary<string, string> CreateRequestParameters()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("appName", application);
            parameters.Add("socialId", socialId);
            parameters.Add("socialNetwork", socialNetwork);

            return parameters;
        }

        /// <summary>
        /// Flattens the batch into one string: pairs inside a request are joined by "#is#" and
        /// requests by "#os#". For example, {a=1, u=$userID$} and {c=2} give "a=1#is#u=0#os#c=2". A
        /// null or empty value is written as "key=".
        /// </summary>
        private string ConcatParams(List<Dictionary<string, string>> requests)
        {
            List<string> queryParameters = new List<string>();
            var actions = new List<string>();
            foreach (Dictionary<string, string> parameters in requests)
            {
                List<string> concatParameters = new List<string>();
                foreach (string key in parameters.Keys)
                {
                    string value = parameters[key];
                    if (!string.IsNullOrEmpty(value))
                    {
                        value = value.Replace(USER_ID, "0");
                    }
                    concatParameters.Add(key + "=" + value);
                    if (key == BGS_ACTION_ID)
                        actions.Add(value);

                }
                queryParameters.Add(string.Join("#is#", concatParameters.ToArray()));
            }

            DispatchInfo("batch ", string.Join(", ", actions.ToArray()));
            return string.Join("#os#", queryParameters.ToArray());
        }


        private void OnRequestSuccess(ServerResponce response)
        {
            requestInProgress = false;
        }

        /// <summary>
        /// Captures the failed batch so the callback can put it back. The callback appends the
        /// entries in reverse order after anything queued while the post was in flight, suspends
        /// sending and schedules a queue save.
        /// </summary>
        private Action<ServerErrorResponce> GenerateOnRequestsFault(List<Dictionary<string, string>> faultRequests)
        {
            return (err) =>
            {
                for (int i = faultRequests.Count - 1; i >= 0; i--)
                {
                    var request = faultRequests[i];
                    requests.Add(request);
                }
                requestSuspended = true;
                requestInProgress = false;
                saveBatcher.CallLater();
            };
        }


        private void Request(Dictionary<string, string> parameters,
            Action<ServerResponce> callback = null,
            Action<ServerErrorResponce> faultCallback = null)
        {
            GameServer.CreateURLRequest(parameters)
                .SetUri(serviceURL)
                .SetSuccesCallback(callback)
                .SetErrorCallback(faultCallback)
                .SendPost("BGS_POST");
        }

        #region Dispatcher

        private static void DispatchInfo(string method, string message = null)
        {
        }

        protected void DispatchWarn(string method, string message = null)
        {
        }

        protected void DispatchError(string method, string error = null)
        {
        }

        #endregion


        #region saveQueue

        /// <summary>
        /// Called through saveBatcher. It stores a reference to the live list, not a copy, so any
        /// later SaveSharedObject also writes the current queue.
        /// </summary>
        private void SaveQueue()
        {
            try
            {
                bgsObject.queue = requests;
                SaveSharedObject();
            }
            catch (Exception e)
            {
                DispatchError("save queue", e.Message);
                return;
            }
        }

        #endregion
	}
}
