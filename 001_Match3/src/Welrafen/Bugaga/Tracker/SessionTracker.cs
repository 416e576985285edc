/*
 * Keeps a local history of app sessions in sessions.json and reports them as rows of the
 * "sessions" table through the game session's StatSessionWrapper. Application Start or Resume
 * events open a session with the next ID and report every unreported session. Pause or Quit events
 * close the newest one. Each change is saved to file, keeping at most the 100 newest entries.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Welrafen.Events.UIEvents;
using Welrafen.Helpers.JSON;
using Newtonsoft.Json;
using UnityEngine;
using static System.String;

namespace Welrafen.Bugaga.Tracker
{
    public class SessionTracker : UIEventSubscriber
    {
        private const string Table = "sessions";
        private const int Limit = 100;

        private readonly List<Session> _sessions = new List<Session>();
        private readonly GameSession _session;

        public SessionTracker(GameSession gs)
        {
            var data = Utils.FileStorageUtils.LoadTextFile(Utils.Constants.GetLocalPath("sessions.json"));
            // A missing or empty file leaves the list empty.
            if (!IsNullOrEmpty(data))
            {
                _sessions = JsonHelper.Deserialize<List<Session>>(data);
            }

            _session = gs;
            // Sessions still open from a previous run are marked unclosed, with Till set to now,
            // because no Pause or Quit closed them.
            foreach (var session in _sessions.Where(session => session.Status == Session.Open))
            {
                session.Till = Utils.TimeMachine.NowUnixSeconds(true);
                session.Status = Session.Unclosed;
            }

            Subscribe();
        }

        /// <summary>
        /// The newest session's ID, or 0 when there is no history, so IDs start at 1 and keep
        /// rising after old entries are trimmed.
        /// </summary>
        private int SessionID => _sessions.Count > 0 ? _sessions.Last().ID : 0;

        private StatSessionWrapper BGS => _session.BGSEventDispatcher.BGS;
        private DeviceManager DeviceManager => _session.DeviceManager;

        protected override void OnUiEvent(UIEventBase e)
        {
            if (e is ApplicationEvent appEv)
            {
                switch (appEv.Type)
                {
                    case "ApplicationEvent.Resume":
                    case "ApplicationEvent.Start":
                        StartSession();
                        break;
                    case "ApplicationEvent.Pause":
                    case "ApplicationEvent.Quit":
                        CrownSession();
                        break;
                }
            }
        }

        private void StartSession()
        {
            _sessions.Add(new Session(SessionID + 1));
            Report();
            Persist();
        }

        /// <summary>
        /// Only the newest session is closed, and nothing is reported here; the closed row goes out
        /// on the next StartSession.
        /// </summary>
        private void CrownSession()
        {
            if (_sessions.Count > 0)
            {
                var session = _sessions.Last();
                session.Till = Utils.TimeMachine.NowUnixSeconds(true);
                session.Status = Session.Closed;
            }

            Persist();
        }

        private void Report()
        {
            foreach (var session in _sessions.Where(session => !session.Report))
            {
                Report(session);
            }
        }

        /// <summary>
        /// A session is inserted each time Report runs while it is open, and once more after it
        /// ends. For example, session 3 is inserted as open at Start; after Pause and Resume it is
        /// inserted again as closed and flagged, while the new session 4 is inserted as open. The
        /// flag depends only on status, so it is set even when BGS is null and nothing was sent.
        /// </summary>
        private void Report(Session session)
        {
            var bgs = BGS;
            if (bgs != null)
            {
                var parameters = new Dictionary<string, string>
                {
                    {"user_fk", bgs.Id},
                    {"id", session.ID.ToString()},
                    {"from", session.From.ToString()},
                    {"till", session.Till.ToString()},
                    {"status", session.Status},
                    {"version", this.DeviceManager.Version},
                };

                bgs.InsertExtended(parameters, Table);
            }

            session.Report = session.Status != Session.Open;
        }

        private void Persist()
        {
            // Drops the oldest entries first until 100 remain.
            while (_sessions.Count > Limit)
            {
                _sessions.RemoveAt(0);
            }

            Utils.FileStorageUtils.SaveTextFile(
                Path.Combine(Utils.Constants.PersistentDataPath, "sessions.json"),
                JsonHelper.SerializeToString(_sessions, Formatting.Indented));
        }

        /// <summary>
        /// Counts sessions that started less than periodSeconds ago and lasted at least
        /// minDurationSeconds: with period 86400 and minimum 60, a session from an hour ago that
        /// ran 10 minutes counts. An open session still has Till 0, so its difference equals From
        /// and passes any minimum below From.
        /// </summary>
        public int GetSessionsInPeriodWithMinDuration(long periodSeconds, long minDurationSeconds)
        {
            return _sessions.Where(a => Utils.TimeMachine.NowUnixSeconds(true) - a.From < periodSeconds &&
                                        Mathf.Abs(a.Till - a.From) >= minDurationSeconds).Count();
        }
    }

    /// <summary>
    /// One recorded app session. From and Till are Unix seconds from TimeMachine, Status holds one
    /// of the three constants, and Report marks that the session was sent in a non-open state.
    /// </summary>
    internal class Session
    {
        public const string Open = "open";
        public const string Closed = "closed";
        public const string Unclosed = "unclosed";

        public int ID;
        public long From;
        public long Till;
        public bool Report;
        public string Status = Open;

        public Session(int id)
        {
            ID = id;
            From = Utils.TimeMachine.NowUnixSeconds(true);
        }
    }
}
