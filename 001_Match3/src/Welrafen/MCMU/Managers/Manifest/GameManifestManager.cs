/*
 * Loads the offer manifest XML, first from the persisted file in Initialize and later from the
 * server through Load. Parsed entries are grouped by their type attribute, and only types listed
 * in _entryMap are kept. Results go to OnResultAction. Each server reply or failure schedules a
 * 300-second reload. The constructor, then Initialize, must run before Load or any getter, because
 * parsing and lookups need _entryMap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Welrafen.MCMU.Managers.Manifest.Data;
using Welrafen.MCMU.Managers.Manifest.Entries;
using UniRx;
using UnityEngine;
using Utils;

namespace Welrafen.MCMU.Managers.Manifest
{
	public class GameManifestManager 
	{
		public const int TIMEOUT_SECONDS = 300;
		/// <summary>
		/// Receives true when a manifest was parsed and false otherwise; it must be set before
		/// Initialize to hear the result of the local load.
		/// </summary>
		public Action<bool> OnResultAction;


        private Dictionary<string, Type> _entryMap;
		private Dictionary<string, List<IManifestEntry>> _manifest;
		private ManifestHelper _helper;
		private string _xmlString;
		/// <summary>
		/// Set when a server reply arrives while a manifest is already loaded.
		/// </summary>
		private bool _isUpdated;
		private bool _isStartLoad;
		/// <summary>
		/// Starts at 0, so the first Load passes the CanStartLoad throttle; a failed load does not
		/// update it.
		/// </summary>
		private float _lastTimeSucceedLoad;
		private bool _isLoaded;
		private IDisposable reloadTimer;

		public bool IsLoaded
		{
			get
			{
				return this._isLoaded;
			}
		}

		public string XmlString
		{
			get
			{
				return this._xmlString;
			}
		}
		public GameManifestManager(GameSession session)
		{
			_helper = new ManifestHelper(session);
			this.InitBundleIds();
			// Creates the empty dictionary so that the getters work before anything is loaded.
			this.InitManifestData();
		}
		public void Initialize()
		{
			// Only these two type keys are parsed; GetOffers also uses this map in reverse to find
			// the key for an entry class.
			_entryMap = new Dictionary<string, Type>
			{
				{"tournament_offer", typeof (EntryTO)},
				{"special_event", typeof (EntrySE)}
			};

			LoadLocal();
		}

		private void LoadLocal()
		{
			var s = FileStorageUtils.LoadFileFromPersistent(ManifestConfig.SE_DIRECTORY, ManifestConfig.ManifestFileName, false);

			// A missing or empty file leaves the manager unloaded, with the placeholder empty
			// manifest text.
			this._isLoaded = (string.IsNullOrEmpty(s) == false);

			if (this._isLoaded)
			{
				XmlDocument xmlDocument = new XmlDocument();
				// Malformed persisted XML makes LoadXml throw.
				xmlDocument.LoadXml(s);
				this._xmlString = xmlDocument.InnerXml;
				this.ParseInternal(xmlDocument);
				this.OnResultAction.InvokeSafe(true);
			}
			else
			{
				this._xmlString = "<manifest/>";
				this.OnResultAction.InvokeSafe(false);
			}

			Debug.Log("Manifest loaded from local: " + this._xmlString);
		}

		private List<T> GetOffers<T>() where T : ManifestEntry
		{
            var type = typeof(T);
			// T must be a class mapped in _entryMap; otherwise Key is null, and ContainsKey(null)
			// throws ArgumentNullException.
			string typeKey = this._entryMap.FirstOrDefault((KeyValuePair<string, Type> map) => map.Value == type).Key;
			if (this._manifest.ContainsKey(typeKey))
			{
				return (from e in this._manifest[typeKey].Cast<T>()
						select e).ToList<T>();
			}
			return new List<T>();
		}

		/// <summary>
		/// Filters the typed list to entries whose Active flag equals the argument.
		/// </summary>
		private List<T> GetOffers<T>(bool active) where T : ManifestEntry
		{
			return (from s in this.GetOffers<T>()
					where s.Active == active
					select s).ToList<T>();
		}

		public List<EntryTO> GetTournamentOffers()
		{
			return this.GetOffers<EntryTO>();
		}

		public List<EntrySE> GetStoryOffers()
		{
			return this.GetOffers<EntrySE>();
		}

		public List<IManifestEntry> GetAllEntries()
		{
			List<IManifestEntry> list = new List<IManifestEntry>();
			foreach (List<IManifestEntry> range in this._manifest.Values)
			{
				list.AddRange(range);
			}
			return list;
		}

		public void Load()
		{
			// Prevents overlapping requests; both callbacks clear the flag.
			if (this._isStartLoad)
			{
				return;
			}
			// Throttled against the last success: with a last success at 1000 s, a call at 1200 s
			// is skipped, while one at 1301 s goes ahead.
			if (!this.CanStartLoad())
			{
				return;
			}
			this._isStartLoad = true;
			// A manual load cancels the pending timed reload; the reply will start a new one.
			if (this.reloadTimer != null)
			{
				this.reloadTimer.Dispose();
			}
			Dictionary<string, string> postValues = this._helper.GenerateRequestParameters();
			GameServer.URLRequest urlrequest = GameServer.CreateURLRequest(postValues, false, null);
			string offersList = this._helper.GetOffersList();
			// ManifestHelper.GetOffersList returns an empty string, so no upload body is attached.
			if (string.IsNullOrEmpty(offersList) == false)
			{
				urlrequest.SetUploadData(Encoding.UTF8.GetBytes(offersList), "text/plain");
			}
			urlrequest.SetUri(GameServer.Config.ManifestURL).SetSuccesCallback(new Action<ServerResponce>(this.OnManifestLoaded)).SetErrorCallback(new Action<ServerErrorResponce>(this.OnManifestfailed)).SendGet("LoadManifest", false);
		}

		private void StartReloadTimer()
		{
			if (this.reloadTimer != null)
			{
				this.reloadTimer.Dispose();
			}
			// One-shot timer that calls Load after 300 s; that call is still subject to the
			// in-progress and throttle checks.
			this.reloadTimer = Observable.Timer(TimeSpan.FromSeconds(300.0)).Subscribe(delegate (long l)
			{
				this.Load();
			});
		}

		private void OnManifestfailed(ServerErrorResponce error)
		{
			// The previously parsed entries stay in _manifest even though the manager now reports
			// itself as not loaded.
			this._isStartLoad = false;
			this._isLoaded = false;
            Debug.LogError("Manifest server load error: " + error.Error);
			this.OnResultAction.InvokeSafe(false);
			this.StartReloadTimer();
		}

		private void OnManifestLoaded(ServerResponce responce)
		{
			this._isStartLoad = false;
			XmlDocument xmlDocument = responce.ToXml();
			if (this._isLoaded)
			{
				this._isUpdated = true;
			}
			bool flag = xmlDocument != null && xmlDocument.HasChildNodes && xmlDocument.ChildNodes.Item(0).Name == "manifest";

			if (flag)
			{
				this._isLoaded = true;
				this._xmlString = xmlDocument.InnerXml;
				this.ParseInternal(xmlDocument);
				FileStorageUtils.SaveFileToPersistent(ManifestConfig.SE_DIRECTORY, ManifestConfig.ManifestFileName, this._xmlString);
				this.OnResultAction.InvokeSafe(true);
				this._lastTimeSucceedLoad = TimeHelper.NowTotalSeconds();
			}
			else
			{
				// An invalid reply clears all entries and persists "<manifest/>". Because that
				// text is not empty, the next LoadLocal parses it and reports true with no
				// entries.
				this.InitManifestData();
				this._xmlString = "<manifest/>";
				FileStorageUtils.SaveFileToPersistent(ManifestConfig.SE_DIRECTORY, ManifestConfig.ManifestFileName, this._xmlString);
				this._isLoaded = false;
				this.OnResultAction.InvokeSafe(false);
			}

			Debug.Log("Manifest loaded from server: " + this._xmlString);
			this.StartReloadTimer();
		}

		private void InitManifestData()
		{
			if (this._manifest != null)
			{
				this._manifest.Clear();
			}
			else
			{
				this._manifest = new Dictionary<string, List<IManifestEntry>>();
			}
		}

		private void ParseInternal(XmlDocument xml)
		{
			this.InitManifestData();

			XmlNodeList xmlNodeList = xml.GetElementsByTagName("entry");
			// A missing type attribute throws here, and entries of unmapped types are skipped
			// silently.
			foreach (object obj in xmlNodeList)
			{
				XmlElement xmlElement = (XmlElement)obj;
				string text = xmlElement.Attributes["type"].Value;
				ManifestEntry manifestEntry = (!this._entryMap.ContainsKey(text)) ? null : ((ManifestEntry)Activator.CreateInstance(this._entryMap[text]));
				if (manifestEntry != null)
				{
					manifestEntry.Initialize(xmlElement);
					if (!this._manifest.ContainsKey(text))
					{
						this._manifest.Add(text, new List<IManifestEntry>());
					}
					this._manifest[text].Add(manifestEntry);
				}
			}
		}

		/// <summary>
		/// Clears _entryMap and the callback but keeps _manifest; a later parse would drop every
		/// entry, and GetOffers would throw.
		/// </summary>
		public void Dispose()
		{
			if (this.reloadTimer != null)
			{
				this.reloadTimer.Dispose();
			}
			this._entryMap.Clear();
			this.OnResultAction = null;
		}

		public string GetTypeById(string entryId)
		{
            return null;
		}

		private void CacheBundleIds()
		{
		}
		private void InitBundleIds()
		{
		}

		private bool CanStartLoad()
		{
            // The difference must be strictly more than 300 s.
            return TimeHelper.NowTotalSeconds() - this._lastTimeSucceedLoad > TIMEOUT_SECONDS;
		}
	}
}
