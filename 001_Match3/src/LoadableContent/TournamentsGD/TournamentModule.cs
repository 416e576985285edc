/*
 * Shows a tournament's atlas icon (from TOHelper) and the injected score when initialized with a
 * TournamentModuleInjection; other injection types leave the view unchanged.
 */
using Weldavo.Core.Common;
using Welrafen.MCMU.Managers.OfferManager;
using UI.Components.Module;

namespace LoadableContent.TournamentsGD
{
    public class TournamentModule : UIModule
    {
        public ImageAndTextView View;

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            base.Initialize(session, injection);

            if (injection is TournamentModuleInjection inj)
            {
                View.SetImageFromAtlas(TOHelper.GetUIIconId(inj.Model, true));
                View.SetText(inj.Score.ToString());
            }
        }
    }
}
