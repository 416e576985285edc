/*
 * Shows a tournament score view over a board position by injecting it into the match-3 UI on
 * entry. The injection's callback asks the same UI to reject that injection. The constructor
 * converts the grid position to the UI camera's world space once. Update and exit do nothing.
 */
using LoadableContent.Tournament;
using LoadableContent.Tournament.UI;
using UnityEngine;

namespace Match3.Processes
{
    public class TournamentVisualProcess : VisualProcessBase
    {
        private readonly Match3MainUI _match3UI;
        private readonly TournamentModel _model;
        private readonly int _score;
        private readonly Vector3 _position;

        public TournamentVisualProcess(TournamentModel model, int score, IPoint position,
            int duration) : base(duration)
        {
            _match3UI = UiManager.GetUI<Match3MainUI>(false);
            _model = model;
            _score = score;
            // The grid point goes to world, to screen through the main camera, then to world
            // through the match-3 UI camera.
            _position = _match3UI.camera.ScreenToWorldPoint(
                Camera.main.WorldToScreenPoint(Match3Utils.GridToWorld(position.X, position.Y)));
        }

        protected override void DoOnEnter()
        {
            var injection = new TournamentMatch3Injection(_model, _score, _position,
                "TournamentScoreView#" + (int) (Random.value * 10000000f));
            injection.Callback = () =>
            {
                if (_match3UI != null) _match3UI.Reject(injection);
            };
            _match3UI.Inject(injection, null);
        }

        public override void OnUpdate()
        {
        }

        public override void OnExit()
        {
        }
    }
}
