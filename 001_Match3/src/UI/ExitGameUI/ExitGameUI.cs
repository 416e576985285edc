/*
 * An exit window whose action quits the application. Each time it is enabled, its canvas sorting
 * order is set to OverrideSorting, which defaults to 1500.
 */
using UnityEngine;
using Garrorex.UI;

namespace UI.ExitGameUI
{
    public class ExitGameUI : WindowUIBase, IExitGameBlocker
    {
        public int OverrideSorting = 1500;

        [SerializeField]
        private Canvas _canvas;

        [UIAction]
        public void OnExit()
        {
            Application.Quit();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _canvas.sortingOrder = OverrideSorting;
        }
    }
}
