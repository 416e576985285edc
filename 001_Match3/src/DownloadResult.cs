/*
 * Enumerates the outcomes of a download attempt, with Ok as zero and each failure given a fixed
 * integer.
 */
using System.Security.Cryptography;
using System.Threading;
using LoadableContent;
using UnityEngine;
using UnityEngine.Networking;

public enum DownloadResult
{
    Ok = 0,
    NoWifi = 1,
    PingGoogleFailed = 2,
    DownloadMd5Failed = 3,
    DownloadJsonFailed = 4,
    Timeout = 5,
    OlderVersion = 6
}
