/*
 * Sends the player's progress to the game server and merges the returned level and story state
 * back into it. OnSyncDataChanged or StartLoading lead to Sync, which posts a signed form and
 * waits for OnPlayerProgressLoaded or OnPlayerProgressFailed. Both of those paths end in
 * FinishSync, which notifies the static finished listeners. The progress flag marks a sync started
 * by StartLoading, and deepProgress marks a request in flight. needNewSyncOnCurrentSyncComplete
 * records a change made during a request, so the reply is dropped and a fresh sync is sent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Welrafen.Helpers.JSON;
using Weldavo.Core.Extensions;
using System.Security.Cryptography;
using System.Text;

public class PlayerProgresSynchronizer
{
	private PlayerProgress playerProgress;

	private const int GAP = 10;

	/// <summary>
	/// Set by StartLoading and cleared when a request ends or Sync refuses to start; while it is
	/// true, further StartLoading calls return without sending anything.
	/// </summary>
	private bool progress;

	/// <summary>
	/// True from the moment Sync builds a request until either callback runs; OnSyncDataChanged
	/// uses it to defer a change rather than start a parallel request.
	/// </summary>
	private bool deepProgress;

	private long scheduled;

	private long lastSuccessfulSyncTime;

	/// <summary>
	/// Set when data changes mid-request; OnPlayerProgressLoaded then discards the reply and
	/// restarts, while a failure clears it without retrying.
	/// </summary>
	private bool needNewSyncOnCurrentSyncComplete;

	/// <summary>
	/// Starts as an empty delegate so it can be invoked and its invocation list read before any
	/// listener exists; the constructor replaces it, so the callback of the last constructed
	/// instance wins.
	/// </summary>
	private static System.Action playerProgressSyncedAction = delegate
	{
	};

	private static System.Action playerProgressSyncFinishedAction = delegate
	{
	};

	public PlayerProgresSynchronizer(PlayerProgress playerProgress, System.Action onSynced)
	{
		this.playerProgress = playerProgress;
		PlayerProgresSynchronizer.playerProgressSyncedAction = onSynced;
	}

	public static void AddSyncFinishedListener(System.Action listener)
	{
		PlayerProgresSynchronizer.playerProgressSyncFinishedAction += listener;
	}

	/// <summary>
	/// Removes the listener only when it is among the current invocation targets, compared by
	/// delegate equality.
	/// </summary>
	public static void RemoveSyncFinishedListener(System.Action listener)
	{
		bool found = false;
		foreach (System.Delegate @delegate in PlayerProgresSynchronizer.playerProgressSyncFinishedAction.GetInvocationList())
		{
			if (listener == @delegate)
			{
				found = true;
				break;
			}
		}
		if (found)
		{
			PlayerProgresSynchronizer.playerProgressSyncFinishedAction -= listener;
		}
	}

	public void OnSyncDataChanged()
	{
		if (deepProgress)
		{
			needNewSyncOnCurrentSyncComplete = true;
		}
		else
		{
			StartLoading();
		}
	}

	public void StartLoading()
	{
		Log(" - pre-start");
		// With no value to send as userId, no request is made, but the finished listeners are
		// still notified so anything waiting is released.
		if (string.IsNullOrEmpty(playerProgress.facebookID))
		{
			FinishSync();
			return;
		}
		if (progress)
		{
			return;
		}
		progress = true;
		scheduled = 0L;
		Sync();
	}

	private void Sync()
	{
		// Refuses a second request while one is in flight; clearing progress lets a later
		// StartLoading try again.
		if (string.IsNullOrEmpty(playerProgress.facebookID) || deepProgress)
		{
			progress = false;
			Log(" - busy");
			return;
		}
		Log(" - start");
		Log("pre sync state\n" + JsonHelper.SerializeToString<PlayerProgress>(playerProgress));
		// Set before the server call, so a change that arrives while waiting is deferred rather
		// than starting another request.
		deepProgress = true;
		PlayerProgressSyncModel value = new PlayerProgressSyncModel(playerProgress);
		string text = JsonHelper.SerializeToString<PlayerProgressSyncModel>(value);
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("userId", playerProgress.facebookID);
		dictionary.Add("data", text);
		dictionary.Add("syncIndex", playerProgress.syncIndex.ToString());
		dictionary.Add("from", playerProgress.UserID);
		// The signature is the uppercase hex MD5 of userId, the serialized data, the current
		// syncIndex and a fixed suffix, in that order, so it changes whenever syncIndex advances.
		dictionary.Add("sgn", CalculateMD5Hash(playerProgress.facebookID + text + playerProgress.syncIndex + "sytarex"));
		dictionary.Add("mobileClientVersion", playerProgress.CurrentClientVersion.ToString());
		dictionary.Add("platform", "MOB");
		dictionary.Add("hasLevelSelector", "true");
		dictionary.Add("debug", "true");
		Dictionary<string, string> rawData = dictionary;
		Log(" - out: " + text);
		Log("sync data send\n" + JsonHelper.SerializeToString<Dictionary<string, string>>(rawData));
		GameServer.Instance.SyncAndLoadPlayerProfile(rawData, OnPlayerProgressLoaded, OnPlayerProgressFailed);
	}

	private void OnPlayerProgressFailed(ServerErrorResponce info)
	{
		// Clearing the pending flag means changes made during a failed request do not trigger a
		// retry; the next OnSyncDataChanged or StartLoading starts over.
		deepProgress = false;
		progress = false;
		needNewSyncOnCurrentSyncComplete = false;
		UnityEngine.Debug.LogError("PlayerProgress sync failed with error: " + info.Error);
		FinishSync();
	}

	private void OnPlayerProgressLoaded(ServerResponce response)
	{
		// Data changed while this request was out, so the reply is ignored and a new sync is sent
		// with the current state; finished listeners are not notified for the dropped reply.
		if (needNewSyncOnCurrentSyncComplete)
		{
			needNewSyncOnCurrentSyncComplete = false;
			progress = (deepProgress = false);
			StartLoading();
			return;
		}
		Log(" - in: " + response.ToString());
		PlayerProgressSyncModel playerProgressSyncModel = response.ToObject<PlayerProgressSyncModel>();
		// Moving to another level invalidates the per-level state, so those fields are reset to -1
		// or false before the server's level index is copied in.
		if (playerProgress.currentLevelIndex != playerProgressSyncModel.currentLevelIndex)
		{
			playerProgress.levelUnlockedVersion = -1;
			playerProgress.levelStartedTime = -1L;
			playerProgress.levelPaymentsStarted = false;
		}
		playerProgress.currentLevelIndex = playerProgressSyncModel.currentLevelIndex;
		playerProgress.difficultyPoint = playerProgressSyncModel.difficultyPoint;
		playerProgress.lastStoryLevelFailCount = playerProgressSyncModel.lastStoryLevelFailCount;
		playerProgress.inactivityBoostUsedCount = playerProgressSyncModel.inactivityBoostUsedCount;
		playerProgress.storyLevelMovesAdjustment = playerProgressSyncModel.storyLevelMovesAdjustment;
		if (playerProgressSyncModel.specialEventsData != null)
		{
			using (List<StoriesSyncModel>.Enumerator enumerator = playerProgressSyncModel.specialEventsData.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					StoriesSyncModel storyModel = enumerator.Current;
					// Server stories are matched to local ones by eventID; a story with no local
					// match is kept in unsyncedStories, and the list is created on first use.
					StoryStateData storyStateData = LinqExtensions.FirstOrDefault<StoryStateData>(playerProgress.StoriesState.GetList(),
						(StoryStateData a) => a.Id == storyModel.eventID);
					if (storyStateData != null)
					{
						StoriesSyncModel.Sync(storyStateData, storyModel);
					}
					else
					{
						if (playerProgress.unsyncedStories == null)
						{
							playerProgress.unsyncedStories = new List<StoriesSyncModel>();
						}
						playerProgress.unsyncedStories.Add(storyModel);
					}
				}
			}
		}
		// Advanced only after a successful merge, so the next request carries a new index and a
		// new signature.
		playerProgress.syncIndex++;
		lastSuccessfulSyncTime = TimeHelper.NowTotalSeconds();
		progress = false;
		deepProgress = false;
		Log("state after sync\n" + JsonHelper.SerializeToString<PlayerProgress>(playerProgress));
		// The merged state is saved before the synced callback and the finished listeners run.
		playerProgress.SavePlayerProgress();
		PlayerProgresSynchronizer.playerProgressSyncedAction.CallSafe();
		FinishSync();
	}

	private void FinishSync()
	{
		PlayerProgresSynchronizer.playerProgressSyncFinishedAction.CallSafe();
	}

	/// <summary>
	/// Hashes the ASCII bytes of the input and writes each of the 16 digest bytes as two uppercase
	/// hex digits, giving 32 characters; any non-ASCII character becomes '?' before hashing.
	/// </summary>
	public string CalculateMD5Hash(string input)
	{
		MD5 md5 = MD5.Create();
		byte[] bytes = Encoding.ASCII.GetBytes(input);
		byte[] array = md5.ComputeHash(bytes);
		StringBuilder stringBuilder = new StringBuilder();
		for (int i = 0; i < array.Length; i++)
		{
			stringBuilder.Append(array[i].ToString("X2"));
		}
		return stringBuilder.ToString();
	}

	private void Log(string message)
	{
	}
}
[System.Serializable]
public class StoriesSyncModel
{
	public string eventID;

	public long startedTime;

	public long endTime;

	public bool completed;

	public int levelsComplete;

	public string type;

	public int coins;

	public List<string> boughtItemsIds;

	/// <summary>
	/// Copies the server values onto the local story, mapping startedTime to StartedSec and endTime
	/// to FinishedSec; eventID and type are not copied, the bought item list is shared by
	/// reference, and a null local story is left untouched.
	/// </summary>
	public static void Sync(StoryStateData playerStory, StoriesSyncModel syncStory)
	{
		if (playerStory != null)
		{
			playerStory.boughtItemsIds = syncStory.boughtItemsIds;
			playerStory.coins = syncStory.coins;
			playerStory.completed = syncStory.completed;
			playerStory.FinishedSec = syncStory.endTime;
			playerStory.levelsComplete = syncStory.levelsComplete;
			playerStory.StartedSec = syncStory.startedTime;
		}
	}
}
