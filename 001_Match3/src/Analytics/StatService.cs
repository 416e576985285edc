/*
 * Queues analytics requests, persists them together with seed and counter state to a local JSON
 * file, and posts them to the server in batches. SendRequest stamps each request with the global
 * seed, session id, session seed and action id, then appends it to the queue and schedules a
 * batched save. A two-second interval calls ProcessRequests, which sends the whole queue as one
 * POST when no request is in flight and sending is not suspended. On failure, the batch is put
 * back at the front of the queue and sending stays suspended until ResumeRequests is called.
 * Requests left unsent in the saved file are reloaded into the queue on construction.
 */
using System;
using System.Collections.Generic;
using Welrafen.Helpers.JSON;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using Utils;

namespace Analytics
{
	public class StatService
	{
		public const string USER_ID = "$userID$";

		private const string BGS_SEED = "bgs_g_seed";

		private const string BGS_SESSION_SEED = "bgs_s_seed";

		private const string BGS_SESSION_ID = "bgs_s_id";

		private const string BGS_ACTION_ID = "bgs_a_id";

		/// <summary>
		/// Loaded from disk at construction, or created fresh with a random global seed, session id
		/// 0 and action id 1 when the file is missing or empty.
		/// </summary>
		protected BGSObject bgsObject;

		private CallLaterBatcher saveBatcher;

		/// <summary>
		/// Requests waiting to be sent; SaveQueue stores this same list object in bgsObject.queue,
		/// so later changes to it are written by the next save.
		/// </summary>
		protected List<Dictionary<string, string>> requests;

		private string serviceURL;

		/// <summary>
		/// True from the start of a POST until its success or fault callback runs; it blocks
		/// overlapping batches.
		/// </summary>
		private bool requestInProgress;

		/// <summary>
		/// Set by a failed batch and cleared only by ResumeRequests, so no retry happens
		/// automatically.
		/// </summary>
		private bool requestSuspended;

		private bool serverLogging;

		protected string application;

		protected string socialId;

		protected string socialNetwork;

		protected string appVersion;

		protected bool paying;

		protected int payments;

		protected int paymentsForLastMonth;

		public StatService(string serverURL, string app, bool logging, string socialId, string socialNetwork)
		{
			serviceURL = serverURL + "/sytarex/user";
			application = app;
			serverLogging = logging;
			this.socialId = socialId;
			this.socialNetwork = socialNetwork;
			saveBatcher = new CallLaterBatcher(SaveQueue);
			bgsObject = ReadSharedObject();
			if (bgsObject == null)
			{
				Debug.LogWarning("BGS OBJECT NULL");
				bgsObject = new BGSObject
				{
					bgs_seed = (int)(UnityEngine.Random.Range(0f, 1f) * 2.14748365E+09f),
					bgs_session_id = 0,
					bgs_action_id = 1
				};
			}
			// Restored requests go through AddRequestToQueue, which also schedules a save of the
			// rebuilt queue.
			requests = new List<Dictionary<string, string>>();
			if (bgsObject.queue != null)
			{
				foreach (Dictionary<string, string> item in bgsObject.queue)
				{
					AddRequestToQueue(item);
				}
			}
			// Polls every 2000 ms; the immediate call below sends any restored queue without
			// waiting for the first tick.
			Observable.Interval(TimeSpan.FromMilliseconds(2000.0)).Subscribe(delegate
			{
				ProcessRequests();
			});
			ProcessRequests();
		}

		/// <summary>
		/// Draws a new session seed, increments the session id, and saves at once, so a new session
		/// survives a restart even before any request is queued.
		/// </summary>
		protected void InitializeNewSession()
		{
			try
			{
				bgsObject.bgs_session_seed = (int)(UnityEngine.Random.Range(0f, 1f) * 2.14748365E+09f);
				bgsObject.bgs_session_id++;
				SaveSharedObject();
			}
			catch (Exception ex)
			{
				DispatchError("request", ex.Message);
			}
		}

		protected void SaveSharedObject()
		{
			FileStorageUtils.SaveTextFile(Constants.BGSSharedObjectPath, JsonHelper.SerializeToString(bgsObject, Formatting.None));
		}

		private BGSObject ReadSharedObject()
		{
			string text = FileStorageUtils.LoadTextFile(Constants.BGSSharedObjectPath);
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			return JsonHelper.Deserialize<BGSObject>(text);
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
		/// Dictionary.Add throws if the caller already supplied any of the four bgs keys.
		/// </summary>
		protected void SendRequest(Dictionary<string, string> parameters)
		{
			Debug.Log("SEND REQUEST " + JsonHelper.SerializeToString(parameters, Formatting.None));
			parameters.Add("bgs_g_seed", bgsObject.bgs_seed.ToString());
			parameters.Add("bgs_s_id", bgsObject.bgs_session_id.ToString());
			parameters.Add("bgs_s_seed", bgsObject.bgs_session_seed.ToString());
			parameters.Add("bgs_a_id", bgsObject.bgs_action_id.ToString());
			AddRequestToQueue(parameters);
			// The counter is advanced after stamping, so consecutive requests get ids 1, 2, 3…;
			// the new value reaches disk with the next save.
			bgsObject.bgs_action_id++;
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

		private void ProcessRequests()
		{
			try
			{
				// Nothing is sent while a batch is in flight or after a failure until
				// ResumeRequests, even if more requests arrive.
				if (requests.Count > 0 && ! requestInProgress && ! requestSuspended)
				{
					requestInProgress = true;
					// The batch is snapshotted and the live queue cleared before saving, so
					// requests added during the POST go into a new batch.
					List<Dictionary<string, string>> list = new List<Dictionary<string, string>>(requests);
					UnityEngine.Debug.LogWarning("CLEAR REQUESTS");
					requests.Clear();
					SaveSharedObject();
					ExecuteRequests(list);
				}
			}
			catch (Exception ex)
			{
				DispatchError("request", ex.Message);
			}
		}

		private void ExecuteRequests(List<Dictionary<string, string>> requests)
		{
			try
			{
				// Each POST carries appName, socialId and socialNetwork once, with every queued
				// request packed into the single batchParams value.
				Dictionary<string, string> dictionary = CreateRequestParameters();
				dictionary.Add("batchParams", ConcatParams(requests));
				if (serverLogging)
				{
					dictionary.Add("log", "true");
				}
				Request(dictionary, OnRequestSuccess, GenerateOnRequestsFault(requests));
			}
			catch (Exception ex)
			{
				DispatchError("request", ex.Message);
			}
		}

		private Dictionary<string, string> CreateRequestParameters()
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			dictionary.Add("appName", application);
			dictionary.Add("socialId", socialId);
			dictionary.Add("socialNetwork", socialNetwork);
			return dictionary;
		}

		/// <summary>
		/// Builds each request as key=value pairs joined by "#is#", then joins requests with
		/// "#os#"; for example, {a:1,b:2} and {c:3} give "a=1#is#b=2#os#c=3", with pairs in the
		/// dictionary's enumeration order.
		/// </summary>
		private string ConcatParams(List<Dictionary<string, string>> requests)
		{
			List<string> list = new List<string>();
			List<string> list2 = new List<string>();
			foreach (Dictionary<string, string> request in requests)
			{
				List<string> list3 = new List<string>();
				foreach (string key in request.Keys)
				{
					string text = request[key];
					if (!string.IsNullOrEmpty(text))
					{
						// Any USER_ID placeholder inside a value is replaced with "0" before
						// sending; null or empty values are left as they are.
						text = text.Replace(USER_ID, "0");
					}
					list3.Add(key + "=" + text);
					// Collects the action ids of the batch for the info log.
					if (key == "bgs_a_id")
					{
						list2.Add(text);
					}
				}
				list.Add(string.Join("#is#", list3.ToArray()));
			}
			DispatchInfo("batch ", string.Join(", ", list2.ToArray()));
			return string.Join("#os#", list.ToArray());
		}

		private void OnRequestSuccess(ServerResponce response)
		{
			requestInProgress = false;
		}

		private Action<ServerErrorResponce> GenerateOnRequestsFault(List<Dictionary<string, string>> faultRequests)
		{
			return delegate
			{
				// Iterating backwards while inserting at index 0 keeps the failed batch in its
				// original order, ahead of any requests queued since.
				for (int num = faultRequests.Count - 1; num >= 0; num--)
				{
					Dictionary<string, string> item = faultRequests[num];
					requests.Insert(0, item);
				}
				requestSuspended = true;
				requestInProgress = false;
				// Schedules a save so the restored batch is written back to disk.
				saveBatcher.CallLater();
			};
		}

		private void Request(Dictionary<string, string> parameters, Action<ServerResponce> callback = null, Action<ServerErrorResponce> faultCallback = null)
		{
			GameServer.CreateURLRequest(parameters, false).SetUri(serviceURL).SetSuccesCallback(callback)
				.SetErrorCallback(faultCallback)
				.SendPost("BGS_POST");
		}

		private static void DispatchInfo(string method, string message = null)
		{
		}

		protected void DispatchWarn(string method, string message = null)
		{
		}

		protected void DispatchError(string method, string error = null)
		{
		}

		private void SaveQueue()
		{
			try
			{
				// Points the persisted queue at the live list and writes the whole object, seeds
				// and counters included.
				bgsObject.queue = requests;
				SaveSharedObject();
			}
			catch (Exception ex)
			{
				DispatchError("save queue", ex.Message);
			}
		}
	}
}
