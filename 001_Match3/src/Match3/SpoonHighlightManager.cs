namespace Match3
{
    // подсвечивает ложку, когда ею можно добить последнюю цель уровня одним ударом
    public class SpoonHighlightManager
    {
        private bool _isHighlighted;

        public void OnMoveMade()
        {
            DisableHighlight();
        }

        public void OnTrickUsed()
        {
            DisableHighlight();
        }

        public void OnGridStable()
        {
            SetHighlight(!M3Core.Instance.TutorialManager.IsSpoonLocked() && M3Core.Instance.LevelTasksProgress.CanHighlightSpoon());
        }

        public void DisableHighlight()
        {
            SetHighlight(false);
        }

        private void SetHighlight(bool isActive)
        {
            if (_isHighlighted == isActive)
                return;
            _isHighlighted = isActive;
            if (M3Core.Instance._mainUi != null)
                M3Core.Instance._mainUi.SetSpoonHighlightState(isActive);
        }
    }
}
