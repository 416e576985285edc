/*
 * In-app purchase kinds, Bank to RO, numbered 1 to 4.
 */
namespace Welrafen.MCMU.GD {

  public enum InAppType {
    Bank = 1,

    OfferPack = 2,

    Subscription = 3,

    RO = 4
  }
}
