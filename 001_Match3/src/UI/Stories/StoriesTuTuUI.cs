/*
 * Screen that plays a one-shot TuTu animation on an image widget. Initialize shows the widget and
 * restarts the animation. HideUI hides the widget and the screen.
 */
using UnityEngine;
using Weldavo.Core.Sounds.CommandProcessor.Commands;
using Sirenix.OdinInspector;
using UI.Widgets;
using UnityEngine.UI;

namespace UI.Stories
{
    [ExecuteInEditMode]
    public class StoriesTuTuUI : ScreenUIBase
    {
        [SerializeField] private Animator animator;

        public Image TutuWidget;

        /// <summary>
        /// In the editor this caches the Animator found on the same GameObject into the serialized
        /// field that DoTutu uses.
        /// </summary>
        private void OnValidate()
        {
            animator = GetComponent<Animator>();
        }

        public void Initialize()
        {
            base.Initialize();
            DoTutu();
            UpdateCamera();
        }

        [Button]
        private void DoTutu()
        {
            TutuWidget.gameObject.SetActive(true);
          
            // Rebind resets the animator to its default state, so the clip starts from the
            // beginning even if it played before.
            animator.Rebind();
            animator.Play("TuTuAnimation");    
        }
        
        private void DoTuTuSound()
        {
         
        }

        public void HideUI()
        {
            TutuWidget.gameObject.SetActive(false);
            Hide();
            
        }
    }
}
