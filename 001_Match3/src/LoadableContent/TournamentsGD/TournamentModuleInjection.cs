/*
 * Carries a tournament model and score into module creation, taking the prefab path from the
 * model's type, the "root" anchor and the template ID as the base arguments.
 */
using UI.Components.Module;

namespace LoadableContent.TournamentsGD
{
    public class TournamentModuleInjection : ModuleInjection
    {
        public readonly TOModel Model;
        public readonly int Score;

        public TournamentModuleInjection(TOModel model, int score) : base(model.ModulePrefabPath(), "root", model.TemplateID)
        {
            Model = model;
            Score = score;
        }
    }
}
