/*
 * Builds a bug report for the current player and hands it off two ways. A zip holding the
 * serialized player progress and a device and build snapshot is uploaded by POST to the support
 * attachment server. The system mail client is opened with a prefilled message. One report ID,
 * made from an MD5 of the user ID plus a random part, ties the upload, the info.json inside the
 * zip and the mail body together. ReportProblem stores a callback and sets a waiting flag, and the
 * owner must forward pause changes to OnApplicationPaused, which runs that callback on the first
 * unpause after the mail client is opened.
 */
using System.Collections;
using System.IO;
using Welrafen.Helpers.JSON;
using Welrafen.MCMU.Managers.LocaleManager;
using Welrafen.MCMU.Utils;
using Ionic.Zip;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using Utils;

namespace Welrafen.MCMU.Managers
{
    public class EmailManager
    {
        private const string recipient = "sytarex-support@helpdesk.example";
        /// <summary>
        /// Locale key, not text: the mail body is looked up through LocaleManager at send time, so
        /// it follows whatever text that key maps to then.
        /// </summary>
        private static string body_key = "report_a_bug_email";
        private static string subject = "I have a problem";
        private readonly GameSession gameSession;
        /// <summary>
        /// Set once the mail client has been opened and cleared by OnApplicationPaused after the
        /// callback runs, so a single unpause consumes it.
        /// </summary>
        private bool isWaitingForUnpause;
        /// <summary>
        /// Overwritten by every ReportProblem call; only the most recent callback is run.
        /// </summary>
        private System.Action _callback;

        public EmailManager(GameSession gameSession)
        {
            this.gameSession = gameSession;
        }

        /// <summary>
        /// Format is "x" + MD5 of the user ID + "." + random part, e.g. "x&lt;md5&gt;.x5234". The
        /// MD5 part is the same for every report from one user, and only the random part tells
        /// their reports apart.
        /// </summary>
        private string GenerateReportID() =>
            "x" + CommonUtils.GetMD5OfString(gameSession.PlayerProgress.UserID) + "." + GenerateReportIDRandomPart();

        private string GenerateReportIDRandomPart()
        {
            // Random.value is a float in [0, 1]; dropping the first two characters removes the
            // leading "0.", so 0.5234 gives "x5234".
            string str = Random.value.ToString();
            return "x" + str.Substring(2);
        }

        /// <summary>
        /// One comma-separated key:value line of player identifiers for the mail body; the userID
        /// value is the OS and the user ID joined by an underscore.
        /// </summary>
        private string GetGDPRString() =>
            $"userID:{DeviceManager.OS}_{gameSession.PlayerProgress.UserID},gaid:{gameSession.PlayerProgress.gaid},ifa:{gameSession.PlayerProgress.idfa},facebookID:{gameSession.PlayerProgress.facebookID}";

        /// <summary>
        /// The ID is built and the zip is made synchronously, then the upload starts and the mail
        /// client opens. The callback does not run here but on the next resume.
        /// </summary>
        public void ReportProblem(System.Action callback)
        {
            _callback = callback;
            var reportId = GenerateReportID();
            var attachment = CreateAnAttachmentBytes(reportId);
            SendMailAndAttachment(reportId, attachment);
        }

        public void OnApplicationPaused(bool pauseState)
        {
            // Returns on pause events and when no report is pending; only a resume (pauseState
            // false) after a report gets past this check.
            if (!isWaitingForUnpause || pauseState)
                return;
            _callback.CallSafe();
            // Cleared after the call, so later resumes do nothing until the next report.
            isWaitingForUnpause = false;
        }

        private void SendMailAndAttachment(string reportId, byte[] attachment)
        {
            // The upload runs as a coroutine and is not awaited, so the mail client opens without
            // waiting for the server; an upload result is only logged.
            SendAttachmentToServer(reportId, attachment);

            // Layout: a DEBUG_ID line, a report ID line, a dashed separator, then the localized
            // text, each ending in CRLF. The report ID here is the same one sent as the reportID
            // query parameter.
            string str = "DEBUG_ID=" + GetGDPRString() + "\r\nSYTAREX_REPORT_ID=" + reportId + "\r\n--------------------------\r\n" +
                          LocaleManager.LocaleManager.Instance.GetText(body_key) +
                          "\r\n";

            WriteMail(recipient, subject, str);
            // Set only after OpenURL, so the callback waits for the next unpause that follows
            // opening the mail client.
            isWaitingForUnpause = true;
        }

        private byte[] CreateAnAttachmentBytes(string reportId)
        {
            var zipFile = new ZipFile();
            // Player progress is serialized without indentation as state.json; info.json holds
            // GetUserInfo output stamped with the same report ID.
            zipFile.AddEntry("state.json",
                Welrafen.Helpers.JSON.JsonHelper.SerializeToString(gameSession.PlayerProgress, Formatting.None));
            zipFile.AddEntry("info.json", GetUserInfo(reportId));
            var memoryStream = new MemoryStream();
            // The archive is written to memory only, with no file on disk; ToArray copies the
            // bytes out for the upload.
            zipFile.Save(memoryStream);
            return memoryStream.ToArray();
        }

        private void WriteMail(string email, string subject, string content)
        {
            // The subject parameter hides the static field of the same name. Both parts are
            // escaped so spaces and line breaks survive inside the mailto URL.
            subject = MyEscapeURL(subject);
            content = MyEscapeURL(content);
            Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + content);
        }

        private void SendAttachmentToServer(string reportId, byte[] attachment)
        {
            // No request is made for an empty report ID or a null attachment.
            if (string.IsNullOrEmpty(reportId) || attachment == null)
                return;
            // Report ID goes in the query string and the zip in the POST body, e.g.
            // "<server>?reportID=x<md5>.x5234".
            var url = string.Format("{0}?reportID={1}", GameServer.Config.SupportAttachmentServer, reportId);
            // Success and failure both go to OnInfoPosted, so the outcome is only logged.
            // MainThreadDispatcher hosts the coroutine because EmailManager is not a
            // MonoBehaviour.
            MainThreadDispatcher.StartCoroutine(MakeCall(url, attachment, OnInfoPosted, OnInfoPosted));
        }

        private void OnInfoPosted(string str)
        {
            Debug.Log("OnInfoPosted: " + str);
        }

        /// <summary>
        /// POSTs raw bytes and reports a single text message. On error it passes the URL, the error
        /// and the response text to fail; otherwise it passes the URL and the response text to
        /// success.
        /// </summary>
        public IEnumerator MakeCall(string url, byte[] data, System.Action<string> success, System.Action<string> fail)
        {
            // Waits one frame before building the request.
            yield return null;

            var dh = new DownloadHandlerBuffer();
            UploadHandler uploadHandler = null;
            uploadHandler = (UploadHandler)new UploadHandlerRaw(data);

            var req = new UnityWebRequest(url, "POST", dh, uploadHandler);
            if (uploadHandler != null)
                req.uploadHandler.contentType = "application/octet-stream";
            yield return req.Send();
            // A non-empty error string counts as failure; the response body is still appended to
            // the message.
            if (!string.IsNullOrEmpty(req.error))
                fail.CallSafe(url + " error: " + req.error + ", " + req.downloadHandler.text);
            else
                success.CallSafe(url + " success: " + req.downloadHandler.text);
        }

        private string MyEscapeURL(string url)
        {
            return WWW.EscapeURL(url).Replace("+", "%20")
                .Replace("\r", "%0D").Replace("\n", "%0A");
        }

        /// <summary>
        /// Snapshot of hardware, graphics capabilities, languages and build and install details at
        /// the moment of the report, serialized compactly for info.json.
        /// </summary>
        private string GetUserInfo(string reportId)
        {
            var info = new UserInfo();
            info.systemInfo = new UserSystemInfo
            {
                language = Application.systemLanguage.ToString(),
                localizationLanguage = LanguageUtils.GetSystemLanguage().ToString(),
                batteryLevel = SystemInfo.batteryLevel,
                batteryStatus = SystemInfo.batteryStatus,
                copyTextureSupport = SystemInfo.copyTextureSupport,
                deviceModel = SystemInfo.deviceModel,
                deviceName = SystemInfo.deviceName,
                deviceType = SystemInfo.deviceType,
                deviceUniqueIdentifier = DeviceID.Get(),
                graphicsDeviceID = SystemInfo.graphicsDeviceID,
                graphicsDeviceName = SystemInfo.graphicsDeviceName,
                graphicsDeviceType = SystemInfo.graphicsDeviceType,
                graphicsDeviceVendor = SystemInfo.graphicsDeviceVendor,
                graphicsDeviceVendorID = SystemInfo.graphicsDeviceVendorID,
                graphicsDeviceVersion = SystemInfo.graphicsDeviceVersion,
                graphicsMemorySize = SystemInfo.graphicsMemorySize,
                graphicsMultiThreaded = SystemInfo.graphicsMultiThreaded,
                graphicsShaderLevel = SystemInfo.graphicsShaderLevel,
                graphicsUVStartsAtTop = SystemInfo.graphicsUVStartsAtTop,
                maxCubemapSize = SystemInfo.maxCubemapSize,
                maxTextureSize = SystemInfo.maxTextureSize,
                npotSupport = SystemInfo.npotSupport,
                operatingSystem = SystemInfo.operatingSystem,
                operatingSystemFamily = SystemInfo.operatingSystemFamily,
                processorCount = SystemInfo.processorCount,
                processorFrequency = SystemInfo.processorFrequency,
                processorType = SystemInfo.processorType,
                supportedRenderTargetCount = SystemInfo.supportedRenderTargetCount,
                supports2DArrayTextures = SystemInfo.supports2DArrayTextures,
                supports32bitsIndexBuffer = SystemInfo.supports32bitsIndexBuffer,
                supports3DRenderTextures = SystemInfo.supports3DRenderTextures,
                supports3DTextures = SystemInfo.supports3DTextures,
                supportsAccelerometer = SystemInfo.supportsAccelerometer,
                supportsAsyncCompute = SystemInfo.supportsAsyncCompute,
                supportsAsyncGPUReadback = SystemInfo.supportsAsyncGPUReadback,
                supportsAudio = SystemInfo.supportsAudio,
                supportsComputeShaders = SystemInfo.supportsComputeShaders,
                supportsCubemapArrayTextures = SystemInfo.supportsCubemapArrayTextures,
                supportsGPUFence = SystemInfo.supportsGPUFence,
                supportsGyroscope = SystemInfo.supportsGyroscope,
                supportsHardwareQuadTopology = SystemInfo.supportsHardwareQuadTopology,
                supportsImageEffects = SystemInfo.supportsImageEffects,
                supportsInstancing = SystemInfo.supportsInstancing,
                supportsLocationService = SystemInfo.supportsLocationService,
                supportsMotionVectors = SystemInfo.supportsMotionVectors,
                supportsMultisampledTextures = SystemInfo.supportsMultisampledTextures,
                supportsRawShadowDepthSampling = SystemInfo.supportsRawShadowDepthSampling,
                supportsRenderToCubemap = SystemInfo.supportsRenderToCubemap,
                supportsShadows = SystemInfo.supportsShadows,
                supportsSparseTextures = SystemInfo.supportsSparseTextures,
                supportsTextureWrapMirrorOnce = SystemInfo.supportsTextureWrapMirrorOnce,
                supportsVibration = SystemInfo.supportsVibration,
                systemMemorySize = SystemInfo.systemMemorySize,
                usesReversedZBuffer = SystemInfo.usesReversedZBuffer
            };
            info.buildInfo = new UserBuildInfo
            {
                userID = gameSession.PlayerProgress.UserID,
                identifier = Application.identifier,
                installerName = Application.installerName,
                installMode = Application.installMode,
                internetReachability = Application.internetReachability,
                platform = Application.platform,
                productName = Application.productName,
                unityVersion = Application.unityVersion,
                version = Application.version
            };
            // Set after the initializer; it gives info.json the same ID as the upload URL and the
            // mail body.
            info.buildInfo.reportId = reportId;
            return Welrafen.Helpers.JSON.JsonHelper.SerializeToString(info, Formatting.None);
        }

        /// <summary>
        /// Root of info.json: one device section and one build section.
        /// </summary>
        [System.Serializable]
        public class UserInfo
        {
            public UserSystemInfo systemInfo;
            public UserBuildInfo buildInfo;
        }

        /// <summary>
        /// Most fields are copied from the SystemInfo property of the same name in GetUserInfo; the
        /// two language fields and deviceUniqueIdentifier come from other sources.
        /// </summary>
        [System.Serializable]
        public class UserSystemInfo
        {
            public string language;
            public string localizationLanguage;
            public float batteryLevel;
            public BatteryStatus batteryStatus;
            public UnityEngine.Rendering.CopyTextureSupport copyTextureSupport;
            public string deviceModel;
            public string deviceName;
            public DeviceType deviceType;
            /// <summary>
            /// Filled from DeviceID.Get(), not from SystemInfo.
            /// </summary>
            public string deviceUniqueIdentifier;
            public int graphicsDeviceID;
            public string graphicsDeviceName;
            public UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType;
            public string graphicsDeviceVendor;
            public int graphicsDeviceVendorID;
            public string graphicsDeviceVersion;
            public int graphicsMemorySize;
            public bool graphicsMultiThreaded;
            public int graphicsShaderLevel;
            public bool graphicsUVStartsAtTop;
            public int maxCubemapSize;
            public int maxTextureSize;
            public NPOTSupport npotSupport;
            public string operatingSystem;
            public OperatingSystemFamily operatingSystemFamily;
            public int processorCount;
            public int processorFrequency;
            public string processorType;
            public int supportedRenderTargetCount;
            public bool supports2DArrayTextures;
            public bool supports32bitsIndexBuffer;
            public bool supports3DRenderTextures;
            public bool supports3DTextures;
            public bool supportsAccelerometer;
            public bool supportsAsyncCompute;
            public bool supportsAsyncGPUReadback;
            public bool supportsAudio;
            public bool supportsComputeShaders;
            public bool supportsCubemapArrayTextures;
            public bool supportsGPUFence;
            public bool supportsGyroscope;
            public bool supportsHardwareQuadTopology;
            public bool supportsImageEffects;
            public bool supportsInstancing;
            public bool supportsLocationService;
            public bool supportsMotionVectors;
            public int supportsMultisampledTextures;
            public bool supportsRawShadowDepthSampling;
            public bool supportsRenderToCubemap;
            public bool supportsShadows;
            public bool supportsSparseTextures;
            public int supportsTextureWrapMirrorOnce;
            public bool supportsVibration;
            public int systemMemorySize;
            public bool usesReversedZBuffer;
        }

        /// <summary>
        /// Build and install details plus the player's user ID and the report ID, which links this
        /// record to the upload.
        /// </summary>
        [System.Serializable]
        public class UserBuildInfo
        {
            public string userID;
            public string identifier;
            public string installerName;
            public ApplicationInstallMode installMode;
            public NetworkReachability internetReachability;
            public RuntimePlatform platform;
            public string productName;
            public string unityVersion;
            public string version;
            public string reportId;
        }
    }
}
