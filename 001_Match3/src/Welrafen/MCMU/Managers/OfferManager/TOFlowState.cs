/*
 * Tournament flow states with explicit values; NONE is zero and therefore the default.
 */
namespace Welrafen.MCMU.Managers.OfferManager
{
    public enum TOFlowState
    {
        NONE          = 0,
        STATE_INIT    = 1,
        STATE_PROGRESS= 2,
        STATE_RESULTS = 3
    }
}
