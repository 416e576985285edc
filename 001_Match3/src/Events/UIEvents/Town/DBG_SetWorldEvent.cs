namespace Events.UIEvents.Town
{
    public class DBG_SetWorldEvent : UIEventBase
    {
        public readonly int Index;

        public DBG_SetWorldEvent(int index)
        {
            Index = index;
        }
    }
}
