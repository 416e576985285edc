/*
 * Holds a user ID and receipt ID pair as plain public strings.
 */
using UnityEngine;



namespace Welrafen.MCMU.Managers.InApp
{
    public struct AmazonVerificationData
    {
        public string userID;
        public string receiptID;
    }
}
