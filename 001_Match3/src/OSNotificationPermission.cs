/*
 * Notification permission states, with NotDetermined first and thus the default.
 */
using UnityEngine;


public enum OSNotificationPermission
{
    NotDetermined,
    Denied,
    Authorized
}
