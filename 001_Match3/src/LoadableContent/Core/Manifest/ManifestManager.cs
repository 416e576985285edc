/*
 * Keeps the list of manifest entries current by POSTing player parameters to the manifest server
 * and parsing the XML reply. On the first frame it loads the cached manifest from disk, processes
 * it and calls Push. After that, Push runs every ten minutes, on clock jumps, on app resume and on
 * refresh, sync or win events. Push loads at once when forced or when five minutes have passed
 * since the last request, and otherwise schedules one delayed load. Load allows a single request
 * at a time and is stopped for good by Cleanup. A valid reply replaces the entry list, is written
 * to disk and raises ManifestEvent.UPDATE.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Events;
using Events.UIEvents;
using UniRx;
using Utils;
using Debug = UnityEngine.Debug;

namespace LoadableContent.Core.Manifest
{
    public class ManifestManager : UIEventSubscriber
    {
        /// <summary>
        /// Minimum spacing, in milliseconds, between unforced requests.
        /// </summary>
        private static readonly long TIMEOUT = (long)TimeSpan.FromMinutes(5).TotalMilliseconds;
        /// <summary>
        /// A wall-clock jump larger than this between frames forces a reload.
        /// </summary>
        private static readonly long TIMESHIFT = (long)TimeSpan.FromMinutes(1).TotalMilliseconds;

        private readonly GameSession _session;
        private UnityEngine.Coroutine _coroutine;
        private IDisposable _timeout;
        /// <summary>
        /// Millisecond time of the last request start. 0 means the next Push loads immediately.
        /// </summary>
        private long _update;

        public ManifestManager(GameSession session)
        {
            _session = session;
            Manifest = new List<Entries.IManifestEntry>();

            Observable.Interval(TimeSpan.FromMinutes(10)).Subscribe(x => Push());
            // Catches clock changes or long suspensions. For example, a frame arriving 90 seconds
            // after the previous one exceeds TIMESHIFT, so _update is zeroed and the manifest
            // reloads.
            Observable.IntervalFrame(1).Subscribe(x =>
            {
                var now = TimeMachine.NowUnixMilliseconds(false);
                if (UnityEngine.Mathf.Abs(now - _frametime) > TIMESHIFT)
                {
                    _update = 0;
                    Push();
                }

                _frametime = now;
            });
            // Deferred one frame, then the cached copy is processed before the network request so
            // entries are available while loading. Process marks Ready even if the cache is
            // unusable.
            Observable.NextFrame().Subscribe(x =>
            {
                var manifest = FileStorageUtils.LoadFileFromPersistent(ManifestConfig.SE_DIRECTORY,
                    ManifestConfig.ManifestFileName, false);

                Process(manifest.ToXML());

                Push();
            });
            Subscribe();
        }

        public List<Entries.IManifestEntry> Manifest { get; }
        public bool Ready { get; private set; }

        /// <summary>
        /// Field initializers run before the constructor body, so the frame check starts from
        /// construction time.
        /// </summary>
        private long _frametime = TimeMachine.NowUnixMilliseconds(false);
        /// <summary>
        /// Cleared only by Cleanup. Once it is false, Load never starts another request.
        /// </summary>
        private bool _active = true;

        protected override void OnUiEvent(UIEventBase e)
        {
            switch (e)
            {
                // These three events force a reload by zeroing _update. Resume goes through the
                // normal timeout check instead.
                case ManifestEvent manifest when manifest.Type == "ManifestEvent.REFRESH":
                case SynchroEvent synchro when synchro.Type == "SynchroEvent.REFRESH":
                case GameFinishEvent finish when finish.Type == "GameFinishEvent.WIN":
                    _update = 0;
                    Push();
                    break;
                case ApplicationEvent application when application.Type == "ApplicationEvent.Resume":
                    Push();
                    break;
            }
        }

        private void Push()
        {
            // With the last request 2 minutes ago, this schedules a single timer for the remaining
            // 3 minutes. While that timer exists, further Pushes add nothing; Clear disposes it.
            if (_update == 0 || TimeMachine.NowUnixMilliseconds(true) - _update > TIMEOUT)
                Load();
            else if (_timeout == null)
                _timeout = Observable.Timer(
                    TimeSpan.FromMilliseconds(TIMEOUT - TimeMachine.NowUnixMilliseconds(true) + _update)).Subscribe(
                    x => { Load(); });
        }

        public void Load()
        {
            // A non-null coroutine means a request is in flight, so repeated calls are ignored
            // until OnLoadSuccess or OnLoadFailure runs Clear.
            if (_coroutine == null && _active)
            {
                UnityEngine.Coroutine Req() => MainThreadDispatcher.StartCoroutine(Request(
                    new Uri(GameServer.Config.ManifestURL).Query(_session.LCHelper.GenerateRequestParameters()),
                    _session.LCHelper.GetOffersList(), OnLoadSuccess, OnLoadFailure));

                _coroutine = Req();
                // Recorded at request start, so the five-minute window counts from sending, not
                // from the reply.
                _update = TimeMachine.NowUnixMilliseconds(true);
            }
        }

        private static IEnumerator Request(Uri uri, string body, Action<string> onSuccess, Action<string> onFailure)
        {
            var request = new UnityEngine.Networking.UnityWebRequest(uri)
            {
                downloadHandler = new UnityEngine.Networking.DownloadHandlerBuffer(),
                method = "POST"
            };
            // An empty body leaves no upload handler, so the POST carries only the query
            // parameters.
            if (!string.IsNullOrEmpty(body))
            {
                request.uploadHandler = new UnityEngine.Networking.UploadHandlerRaw(
                    System.Text.Encoding.UTF8.GetBytes(body));
            }

            request.SetRequestHeader("Content-Type", "text/plain");

            Debug.Log("manifest loading started: " + uri);

            yield return request.SendWebRequest();

            // Any network, HTTP or error string counts as failure. The URI, error and response
            // text are passed to the failure handler.
            if (request.isNetworkError || request.isHttpError || !string.IsNullOrEmpty(request.error))
                onFailure.CallSafe(uri + "\nerror: " + request.error +
                                   ", " + request.downloadHandler.text);
            else
                onSuccess.CallSafe(request.downloadHandler.text);
        }

        private void OnLoadSuccess(string data)
        {
            Debug.Log("manifest success: " + data);
            // Both outcomes free the request slot and cancel any pending timer, so the next Push
            // can start a load.
            Clear();
            // Only a reply that parses as a manifest is cached, so the file on disk keeps the last
            // valid manifest.
            if (!string.IsNullOrEmpty(data) && Process(data.ToXML()))
                FileStorageUtils.SaveFileToPersistent(ManifestConfig.SE_DIRECTORY,
                    ManifestConfig.ManifestFileName, data);
        }

        private void OnLoadFailure(string info)
        {
            Debug.Log("manifest failure: " + info);
            Clear();
        }

        private void Clear()
        {
            _coroutine = null;
            if (_timeout != null)
            {
                _timeout.Dispose();
                _timeout = null;
            }
        }

        private bool Process(XmlDocument manifest)
        {
            // Set before validation, so Ready only means a processing attempt was made.
            Ready = true;
            // The root element must be named "manifest". An invalid document leaves the previous
            // entries untouched because Clear on the list is inside this check.
            if (manifest != null && manifest.HasChildNodes && manifest.ChildNodes.Item(0)?.Name == "manifest")
            {
                Manifest.Clear();
                foreach (XmlElement xml in manifest.GetElementsByTagName("entry"))
                {
                    // Every entry needs a type attribute. Types missing from LCConst.ENTRIES are
                    // skipped, and known ones are created from their mapped class.
                    var type = xml.Attributes["type"].Value;

                    var entry = LCConst.ENTRIES.ContainsKey(type)
                            ? (Entries.ManifestEntry)Activator.CreateInstance(LCConst.ENTRIES[type])
                            : null;

                    if (entry != null)
                    {
                        entry.Initialize(xml);
                        Manifest.Add(entry);
                    }
                }

                // Ascending by start time, so permanent entries (From 0) come first.
                Manifest.Sort((a, b) => a.From.CompareTo(b.From));

                UIEventManager.OnEvent(new ManifestEvent("ManifestEvent.UPDATE"));
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends the same request parameters plus type "all" and method "inspect" to the Mephisto
        /// URL, and only logs the response.
        /// </summary>
        public void Inspect()
        {
            var data = _session.LCHelper.GenerateRequestParameters();
            data.Add("type", "all");
            data.Add("method", "inspect");
            var request = GameServer.CreateURLRequest(data, false, null);
            request.SetUploadData(System.Text.Encoding.UTF8.GetBytes(_session.LCHelper.GetOffersList()), "text/plain");
            request.SetUri(GameServer.Config.MephistoURL);
            request.SetSuccesCallback(response => { Debug.Log("Inspect: " + response); });
            request.SendGet("", true);
        }

        /// <summary>
        /// Asks the Mephisto URL to delete data for this user id. It then disables every future
        /// Load for this manager's lifetime.
        /// </summary>
        public void Cleanup()
        {
            var data = new Dictionary<string, string>();
            data.Add("method", "delete");
            data.Add("id", _session.PlayerProgress.UserID);
            var request = GameServer.CreateURLRequest(data, false, null);
            request.SetUri(GameServer.Config.MephistoURL);
            request.SetSuccesCallback(response => { Debug.Log("Cleanup: " + response); });
            request.SendGet("", true);

            _active = false;
        }
    }
}
