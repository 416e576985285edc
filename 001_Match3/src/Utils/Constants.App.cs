using System;
using System.IO;
using UnityEngine;
using Server;

namespace Utils
{
    /// <summary>
    /// Постоянные приложения: версия, пути файлов в persistentDataPath, адреса данных на сервере статики
    /// (берутся из Data/servers-config), ресурсы, жизни.
    /// </summary>
    public partial class Constants
    {
        public static class Items
        {
            public const string Ruby = "ruby";
            public const string Lives = "lives";
        }

#if RELEASE
        public const bool RELEASE = true;
#else
        public const bool RELEASE = false;
#endif

        public static Version ClientVersion => new Version(Application.version);
        public static string ApplicationIdentifier => Application.identifier;

        public static readonly Color BlackVeilColor = new Color(0f, 0f, 0f, 0.7f);

        public const string LayerName_TownBuilding = "TownBuilding";
        public const string LayerName_RaycastBlocker = "RaycastBlocker";

        public static string PersistentDataPath => Application.persistentDataPath;

        public static string GetLocalPath(string fileName)
        {
            return Path.Combine(PersistentDataPath, fileName);
        }

        public static string PlayerProgressPath => GetLocalPath("PlayerProgress");
        public static string PlayerProgressRestorePath => GetLocalPath("PlayerProgressRestore");
        public static string BGSSharedObjectPath => GetLocalPath("bgs_shared.json");
        public static string LocalGameDataPath => GetLocalPath("gamedata.json");
        public static string LocalLevelsPath => GetLocalPath("levels");
        public static string LocalLevelsPathAB => GetLocalPath("levels_ab");

        public static string StaticFilesUrl => ServerConfig.Instance.StaticURL;

        public static string GetGameDataUrl_Static() => StaticFilesUrl + "/gamedata/gamedata";
        public static string GetLevelsUrl_Static() => StaticFilesUrl + "/levels/levels";
        public static string GetLevelsABUrl_Static() => StaticFilesUrl + "/levels/levels_ab";
        public static string GetLocalizationUrl_Static(Welrafen.MCMU.GD.Language language) => StaticFilesUrl + "/localization/" + language;

        public static string GetEmbeddedLocalizationFileName(Welrafen.MCMU.GD.Language language) => "localization_" + language;
        public static string GetLocalizationFilePath(Welrafen.MCMU.GD.Language language) => "localization_" + language + ".txt";
        public static string GetLocalLocalizationFilePath(Welrafen.MCMU.GD.Language language) => GetLocalPath(GetLocalizationFilePath(language));

        // платформа для сервера: android или ios
        public static string GetSNAndroidOrIOSType()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? "ios" : "android";
        }

        public static string StoreSpecificInappID(string productId)
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? productId + ".ios" : productId;
        }

        public static void OpenTermsOfService()
        {
            Application.OpenURL(ServerConfig.Instance.TermsOfUseURL);
        }

        public static void OpenRateApp()
        {
            Application.OpenURL("market://details?id=" + Application.identifier);
        }

        public static void OpenManageSubscriptionsPage()
        {
            Application.OpenURL("market://subscriptions?package=" + Application.identifier);
        }

        // жизни: задаются настройками из GameData при загрузке
        public static int MaxLives { get; private set; } = 5;
        public static int SecondsForRefillOneLife { get; private set; } = 1800;
        public static long TicksForRefillOneLife => TimeSpan.TicksPerSecond * SecondsForRefillOneLife;

        public static void SetConstant_MaxLivesCount(int count)
        {
            MaxLives = count;
        }

        public static void SetConstant_SecondsForRefillOneLife(int seconds)
        {
            SecondsForRefillOneLife = seconds;
        }
    }
}
