/*
 * Keeps a history of app sessions in sessions.json and reports them to the sessions table. Start
 * and Resume events open a session, and Pause and Quit close the latest one. Sessions still open
 * when a new tracker loads are marked unclosed. Each start reports every session not yet marked
 * reported and saves the list, trimmed to the newest 100. The history can also be queried for
 * recent sessions of a minimum length.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Welrafen.Helpers.JSON;
using Events.UIEvents;
using Newtonsoft.Json;
using UnityEngine;
using Utils;

namespace Analytics.Tracker {
  /// <summary>
  /// One session record; Till stays 0 until the session is closed or marked unclosed.
  /// </summary>
  internal class Session {
    public const string OPEN = "open";
    public const string CLOSED = "closed";
    /// <summary>
    /// Status for a session that was still open when the history was loaded again.
    /// </summary>
    public const string UNCLOSED = "unclosed";

    public int ID;
    public long From;
    public long Till;
    public bool Report;
    public string Status = OPEN;

    public Session(int id) {
      ID = id;
      From = TimeMachine.NowUnixSeconds(true);
    }
  }

  public class SessionTracker : UIEventSubscriber {
    private const string TABLE = "sessions";
    /// <summary>
    /// The maximum number of sessions kept on disk; the oldest are dropped first.
    /// </summary>
    private const int LIMIT = 100;

    private readonly List<Session> _sessions;
    private readonly GameSession _session;

    /// <summary>
    /// The id of the newest session, or 0 when empty, so the first new session gets id 1 and ids
    /// keep rising after trimming.
    /// </summary>
    private int SessionID => _sessions.Count > 0 ? _sessions.Last().ID : 0;
    private StatSessionWrapper BGS => _session.BGSEventDispatcher.BGS;

    public SessionTracker(GameSession gs) {
      // The file is read through Constants.GetLocalPath, while Persist writes to Path.Combine with
      // PersistentDataPath.
      var content = FileStorageUtils.LoadTextFile(Constants.GetLocalPath("sessions.json"));
      _sessions = !string.IsNullOrEmpty(content) ? content.Deserialize<List<Session>>() : new List<Session>();
      _session = gs;

      // Any session left open from the previous run gets Till set to the load time and is marked
      // unclosed.
      foreach (var session in _sessions.Where(session => session.Status == Session.OPEN)) {
        session.Till = TimeMachine.NowUnixSeconds(true);
        session.Status = Session.UNCLOSED;
      }

      Subscribe();
    }

    protected override void OnUiEvent(UIEventBase e) {
      if (e is ApplicationEvent applicationEvent) {
        switch (applicationEvent.Type) {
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

    private void StartSession() {
      // New id is the last id plus one: after sessions 7 and 8 the next is 9.
      _sessions.Add(new Session(SessionID + 1));

      // The new session is sent while still open, with Till 0, and stays unreported, so it is sent
      // again once it is closed or marked unclosed.
      Report();
      Persist();
    }

    /// <summary>
    /// Only the newest session is touched; a Pause followed by Quit updates its Till a second time.
    /// </summary>
    private void CrownSession() {
      if (_sessions.Count > 0) {
        var session = _sessions.Last();
        session.Till = TimeMachine.NowUnixSeconds(true);
        session.Status = Session.CLOSED;
      }

      // Closing does not report; the closed session is sent on the next StartSession.
      Persist();
    }

    private void Report() {
      foreach (var session in _sessions.Where(session => !session.Report)) {
        Report(session);
      }
    }

    private void Report(Session session) {
      var bgs = BGS;
      if (bgs != null) {
        var data = new Dictionary<string, string>
        {
          ["user_fk"] = "$userID$",
          ["id"] = session.ID.ToString(),
          ["from"] = session.From.ToString(),
          ["till"] = session.Till.ToString(),
          ["status"] = session.Status,
          ["version"] = DeviceManager.Version
        };

        bgs.InsertExtended(data, TABLE);
      }

      // Closed and unclosed sessions are marked reported even when the wrapper was null and
      // nothing was sent.
      session.Report = session.Status != Session.OPEN;
    }

    /// <summary>
    /// Trims to LIMIT before saving, so a list of 101 loses its oldest entry.
    /// </summary>
    private void Persist() {
      while (_sessions.Count > LIMIT) {
        _sessions.RemoveAt(0);
      }

      FileStorageUtils.SaveTextFile(Path.Combine(Constants.PersistentDataPath, "sessions.json"), _sessions.SerializeToString(Formatting.Indented));
    }

    /// <summary>
    /// Counts sessions that started less than periodSeconds ago and lasted at least
    /// minDurationSeconds. Open sessions are measured up to now, others up to Till. For example,
    /// with now at 1000, From at 400 and Till at 700, the duration is 300, which passes a minimum
    /// of 60 when the period is 3600.
    /// </summary>
    public int GetSessionsInPeriodWithMinDuration(long periodSeconds, long minDurationSeconds) {
      return _sessions.Count(session => TimeMachine.NowUnixSeconds(true) - session.From < periodSeconds &&
                                        Mathf.Abs((session.Status == Session.OPEN ? TimeMachine.NowUnixSeconds(true) : session.Till) - session.From) >= minDurationSeconds);
    }
  }
}
