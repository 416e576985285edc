using UnityEngine;

/// <summary>
/// Сведения об устройстве: платформа, версия клиента, сеть, доступность покупок.
/// </summary>
public class DeviceManager
{
    private const string AmazonInstaller = "com.amazon.venezia";

    private readonly GameSession _gameSession;

    public DeviceManager(GameSession gameSession)
    {
        _gameSession = gameSession;
    }

    public static bool IsIOS => Application.platform == RuntimePlatform.IPhonePlayer;
    public static bool IsAmazon => Application.platform == RuntimePlatform.Android && Application.installerName == AmazonInstaller;
    public static bool IsAndroid => Application.platform == RuntimePlatform.Android && !IsAmazon;
    public static bool IsStandalone => !IsIOS && Application.platform != RuntimePlatform.Android;

    /// <summary>Код платформы для сервера ("sn").</summary>
    public static string OS => IsAmazon ? "am" : PlatformCode;

    private static string PlatformCode => IsIOS ? "io" : Application.platform == RuntimePlatform.Android ? "an" : "wi";

    public static string Version => Application.version;
    public static string DeviceOSVersion => SystemInfo.operatingSystem;
    public static bool IsNetworkReachable => Application.internetReachability != NetworkReachability.NotReachable;

    /// <summary>Платформа сборки: "an", "io" или "wi".</summary>
    public string Platform => PlatformCode;

    public bool IsIPhoneX => IsIOS && Screen.height > 0 && (float)Screen.height / Screen.width > 2.1f;

    public bool IsInAppPurchaseAvailable => _gameSession.InAppGameManager != null && _gameSession.InAppGameManager.IsInited;

    public EnvironmentData Environment => new EnvironmentData
    {
        os = DeviceOSVersion,
        model = SystemInfo.deviceModel,
        size = Screen.width + "x" + Screen.height,
        totalMem = SystemInfo.systemMemorySize.ToString()
    };
}
