
/*
 * Picks the bonus or color warning prefab by the model's type, mounts it under "root" keyed by the
 * template ID, and carries the score.
 */
namespace LoadableContent.Tournament.UI
{
    public class TournamentWarningInjection : TournamentInjection
    {
        public readonly int Score;

        public TournamentWarningInjection(TournamentModel model, int score)
            : base(model, model.IsBonusType ? "Prefabs/UI/Warning/Tournament/ModuleBonusWarning" : "Prefabs/UI/Warning/Tournament/ModuleColorWarning", "root", model.TemplateID, int.MaxValue)
        {
            Score = score;
        }
    }
}
