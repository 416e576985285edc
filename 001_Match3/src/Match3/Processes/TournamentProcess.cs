/*
 * Immediate process whose only work is visual: it passes the tournament model, score and grid
 * position to a TournamentVisualProcess sized to its own timer duration.
 */
using LoadableContent.Tournament;
using LoadableContent.Tournament.UI;
using UnityEngine;

namespace Match3.Processes
{
    public class TournamentProcess : ImmidiateProcessBase
    {
        private readonly TournamentModel _model;
        private readonly int _score;
        private readonly IPoint _position;

        public TournamentProcess(TournamentModel model, int score, IPoint position)
        {
            _model = model;
            _score = score;
            _position = position;
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            return new TournamentVisualProcess(_model, _score, _position, ProcessTimer.Duration);
        }
    }
}
