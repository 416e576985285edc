/*
 * Carries what the match-3 floating score view needs: a prefab path from the template ID, the
 * "match3" root, the score, a world position, and a Callback the view invokes when its animation
 * event fires.
 */
using System;
using UnityEngine;

namespace LoadableContent.Tournament.UI
{
    public class TournamentMatch3Injection : TournamentInjection
    {
        public readonly int Score;
        public readonly Vector3 Position;
        public Action Callback;

        public TournamentMatch3Injection(TournamentModel model, int score, Vector3 position, string instanceID)
            : base(model, $"Assets/Events/Tournament/{model.TemplateID}/Prefabs/Match3/TournamentScoreView.prefab", "match3", instanceID, int.MaxValue)
        {
            Score = score;
            Position = position;
        }
    }
}
