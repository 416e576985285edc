/*
 * Why an offer finished, counting from Expired at 1 to 5.
 */
namespace Welrafen.MCMU.GD 
{
    public enum OfferFinishReason
    {
        Expired = 1,
        Applied,
        Skipped,
        DeletedFromManifest,
        DeactivatedInManifest
    }
}
