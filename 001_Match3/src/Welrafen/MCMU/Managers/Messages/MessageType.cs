/*
 * Message kinds; values 0, 3, 4 and 5 are used, leaving 1 and 2 free.
 */
namespace Welrafen.MCMU.Managers.Messages
{
    public enum MessageType
    {
        LIVE_RECEIVED_MESSAGE = 0,

        LIVE_REQUEST_MESSAGE = 3,
        EXPEDITION_LIVE_RECEIVED_MESSAGE = 4,
        EXPEDITION_LIVE_REQUEST_MESSAGE = 5
    }
}
