/*
 * Shows a floating "+score" label at a world position, with an icon named after the tournament's
 * color or bonus. Initialize plays the timed effect and fires the "bonus" or "color" animator
 * trigger. When the animation event fires, the effect goes back to the cache and then the
 * injection's callback is invoked.
 */
using Weldavo.Core.Common;
using Helpers;
using Match3;
using UI.Components.Module;
using UI.Core.State;
using UnityEngine;
using UnityEngine.UI;
using LoadableContent.Tournament.UI;

namespace LoadableContent.Tournament.Match3
{
    public class TournamentScoreView : UIModule
    {
        public ImageAndTextView View;
        public Animator Animator;
        public AnimationEventHandler AnimationHandler;

        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            base.Initialize(session, injection);

            var injectionT = (TournamentMatch3Injection) injection;
            var model = injectionT.Model;
            
            View.SetImageFromAtlas(model.IsColorType ? model.Color.ToString() : model.Bonus.ToString());

            View.SetText($"+{injectionT.Score}");
            
            transform.position = injectionT.Position;

            var fx = GetComponent<ReusableFxTimed>();
            // Auto-return is off, so the object stays out of the cache until the animation event
            // returns it.
            fx.SetAutoReturnToCache(false);
            fx.Play(1f);
            
            Animator.SetTrigger(model.IsBonusType ? "bonus" : "color");

            AnimationHandler.Handler = () =>
            {
                fx.ReturnToCache();
                injectionT.Callback?.Invoke();
            };
        }
    }
}
