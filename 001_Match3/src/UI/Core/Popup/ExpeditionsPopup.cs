/*
 * Base popup for expedition screens. It keeps the ExpeditionModel passed to Initialize. Its open,
 * close and button sounds are routed to whatever the current GameSession.FSM state plays, so the
 * sound follows the active game state rather than the popup.
 */
using LoadableContent.Expeditions;
using UnityEngine;

namespace UI.Core.Popup
{
    public class ExpeditionsPopup : Popup
    {
        protected ExpeditionModel _model;
        
        public virtual void Initialize(ExpeditionModel model)
        {
            base.Initialize();
            
            _model = model;
        }
        
        protected override void PlayOpenSound()
        {
            GameSession.FSM.State.PlayOpenSound();
        }
        
        protected override void PlayCloseSound()
        {
            GameSession.FSM.State.PlayCloseSound();
        }

        protected override void PlayButtonSound()
        {
            GameSession.FSM.State.PlayButtonSound();
        }

        /// <summary>
        /// Reads _model.TemplateID, so it is only usable after Initialize has stored a model.
        /// </summary>
        protected string GetSoundKey(ExpeditionsSound sound)
        {
            return ExpeditionSoundsUtil.SoundKeyBase(_model.TemplateID, sound);
        }
    }
}
