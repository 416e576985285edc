namespace Events.UIEvents
{
    public abstract class UIEventSubscriber
    {
        private bool _subscribed;

        protected void Subscribe()
        {
            if (_subscribed)
                return;

            _subscribed = true;
            UIEventManager.OnEventAction += OnUiEvent;
        }

        protected void Unsubscribe()
        {
            _subscribed = false;
            UIEventManager.OnEventAction -= OnUiEvent;
        }

        protected abstract void OnUiEvent(UIEventBase e);
    }
}
