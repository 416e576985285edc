namespace Match3
{
    public enum WowMessageType
    {
        NONE,
        WOW_MESSAGE_GREEN,
        WOW_MESSAGE_YELLOW,
        WOW_MESSAGE_BLUE,
        WOW_MESSAGE_PINK,
    }
}
