/*
 * Fills a tournament UI module's image-and-text view from its injection: each of the two warning
 * injections supplies a model, whose icon id TOHelper resolves for the atlas image, and a score
 * shown as text, while any other injection leaves the view untouched.
 */
using Weldavo.Core.Common;
using LoadableContent.Tournament.UI;
using UI.Components.Module;
using UnityEngine;

namespace LoadableContent.Tournament
{
    public class TournamentModule : UIModule
    {
        public ImageAndTextView View;

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            base.Initialize(session, injection);

            if (injection is TournamentWarningInjection o)
            {
                View.SetImageFromAtlas(TOHelper.GetUIIconId(o.Model));
                View.SetText($"{o.Score}");
            }
            else if (injection is ExpeditionsTournamentWarningInjection o1)
            {
                View.SetImageFromAtlas(TOHelper.GetUIIconId(o1.Model));
                View.SetText($"{o1.Score}");
            }
        }
    }
}
