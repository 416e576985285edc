using System;
using UnityEngine;

/// <summary>
/// The device's id for the game's server and analytics (vendorID): the engine's device id, or one made once and kept.
/// </summary>
public static class DeviceID
{
    private const string DeviceIdKey = "device_id";

    public static string Get()
    {
        string id = PlayerPrefs.GetString(DeviceIdKey);
        if (!string.IsNullOrEmpty(id))
            return id;

        id = SystemInfo.deviceUniqueIdentifier;
        if (string.IsNullOrEmpty(id) || id == SystemInfo.unsupportedIdentifier)
            id = Guid.NewGuid().ToString("N");

        PlayerPrefs.SetString(DeviceIdKey, id);
        PlayerPrefs.Save();
        return id;
    }
}
