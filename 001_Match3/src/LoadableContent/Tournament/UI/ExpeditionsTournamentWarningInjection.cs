
/*
 * Picks the expedition bonus or color warning prefab by the model's type, mounts it under "root"
 * keyed by the template ID, and carries the score.
 */
namespace LoadableContent.Tournament.UI
{
    public class ExpeditionsTournamentWarningInjection : TournamentInjection
    {
        public readonly int Score;

        public ExpeditionsTournamentWarningInjection(TournamentModel model, int score)
            : base(model, model.IsBonusType ? "Assets/Events/Expedition/CanaryExpedition/Prefabs/Tournaments/ModuleBonusWarning.prefab" : "Assets/Events/Expedition/CanaryExpedition/Prefabs/Tournaments/ModuleColorWarning.prefab", "root", model.TemplateID, int.MaxValue)
        {
            Score = score;
        }
    }
}
