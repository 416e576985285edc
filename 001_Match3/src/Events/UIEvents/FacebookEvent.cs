namespace Events.UIEvents
{
    /// <summary>Something happened with the player's Facebook account: Type is e.g. "FacebookEvent.USER_PROFILE_LOADED", UserId the Facebook user's id.</summary>
    public class FacebookEvent : UIEventBase
    {
        public string Type { get; }
        public string UserId { get; }

        public FacebookEvent(string type, string userId)
        {
            Type = type;
            UserId = userId;
        }
    }
}
