/*
 * Empty MonoBehaviour with no fields or behaviour of its own.
 */
using UnityEngine;

namespace UI.Bank.BundleBankUI {
    public class BundleBankUITest : MonoBehaviour {
    }
}
