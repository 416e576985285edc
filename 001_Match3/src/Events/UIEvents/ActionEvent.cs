using System;

namespace Events.UIEvents
{
    public class ActionEvent : UIEventBase
    {
        public readonly Action Action;

        public ActionEvent(Action action)
        {
            Action = action;
        }
    }
}
