namespace Events.UIEvents
{
    /// <summary>An item's count changed: which item, by how much, its new count, what it cost and where it came from.</summary>
    public class ItemCountChangedEvent : UIEventBase
    {
        public readonly string ID;
        public readonly int Delta;
        public readonly int Count;
        public readonly int Price;
        public readonly string Source;

        public ItemCountChangedEvent(string id, int delta, int count, int price, string source)
        {
            ID = id;
            Delta = delta;
            Count = count;
            Price = price;
            Source = source;
        }
    }
}
