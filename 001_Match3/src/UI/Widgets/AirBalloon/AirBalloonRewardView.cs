/*
 * Shows an AirBalloonRewardModel as an image taken from an atlas by the model's icon id. It
 * exposes opacity through a CanvasGroup, so code working with the alpha adapter interface can fade
 * it.
 */
using Weldavo.Core.Common;
using Weldavo.Sequencer.Abstract.TransformLerp;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Widgets.AirBalloon
{
    public class AirBalloonRewardView : ImageView, IAlphaAdapter
    {
        public AirBalloonRewardModel Model;
        public CanvasGroup CanvasGroup;

        private void OnValidate()
        {
            // Runs when the component is validated in the editor and fills CanvasGroup from the
            // same object only when the field is empty.
            if(CanvasGroup == null) CanvasGroup = GetComponent<CanvasGroup>();
        }

        public void Initialize(AirBalloonRewardModel model)
        {
            Model = model;
            SetImageFromAtlas(Model.IconId);
        }

        public void SetAlpha(float alpha)
        {
            if(CanvasGroup == null) return;
            
            CanvasGroup.alpha = alpha;
        }

        public float GetAlpha()
        {
            // With no CanvasGroup, alpha reads as fully opaque, which matches SetAlpha doing
            // nothing in that case.
            if (CanvasGroup != null) return CanvasGroup.alpha;
            
            return 1;
        }
    }
}
