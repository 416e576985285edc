/*
 * Holds a collected-score popup's cell position, score, icon path and mode, and builds the visual
 * process that shows it.
 */
using UnityEngine;

namespace Match3
{
    public class TOShowCollectedScoreProcess_LogicProcess : ImmidiateProcessBase
    {
        readonly private IPoint _pos;
        readonly private int _score;
        readonly private string _icon;
        readonly private bool _isBonuses;

        public TOShowCollectedScoreProcess_LogicProcess(IPoint pos, int score, string icon, bool isBonuses)
        {
            _pos = pos;
            _score = score;
            _icon = icon;
            _isBonuses = isBonuses;
        }

        protected override VisualProcessBase CreateVisualProcess()
        {
            // ProcessTimer.Duration is read here and becomes the visual duration. The other four
            // values are passed through unchanged.
            return new TOShowCollectedScoreProcess_VisualProcess(_pos, _score, _icon, ProcessTimer.Duration, _isBonuses);
        }
    }
}
