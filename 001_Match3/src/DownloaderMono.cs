using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

// загрузка файла данных с сервера статики: сначала md5, и только если он отличается от локального файла — сам файл
// (текст или zip); копия из Resources кладётся на место локального файла, если его ещё нет
public class DownloaderMono : MonoBehaviour
{
    public class DownloaderMonoData
    {
        public readonly string Md5Url;
        public readonly string LocalFilePath;
        public readonly string EmbeddedPath;
        public readonly string EmbeddedFileName;
        public readonly string Url;
        public readonly string LocalDirectoryPath;
        public readonly bool IsZip;

        public DownloaderMonoData(string md5Url, string localFilePath, string embeddedPath, string embeddedFileName,
            string url, string localDirectoryPath, bool isZip = false)
        {
            Md5Url = md5Url;
            LocalFilePath = localFilePath;
            EmbeddedPath = embeddedPath;
            EmbeddedFileName = embeddedFileName;
            Url = url;
            LocalDirectoryPath = localDirectoryPath;
            IsZip = isZip;
        }
    }

    public const int TimeoutSeconds = 10;

    public Action<DownloadResult, string> DownloadCompleteAction;
    public bool tryCopyFileFromResources = true;

    private DownloaderMonoData _data;

    public void SetData(DownloaderMonoData data)
    {
        _data = data;
    }

    public void Download(DownloaderMonoData data)
    {
        _data = data;
        if (tryCopyFileFromResources)
            TryCopyFileFromResources();
        StartCoroutine(DownloadRoutine());
    }

    // копия файла из Resources (по пути или по имени файла) — если локального файла ещё нет
    public bool TryCopyFileFromResources()
    {
        if (File.Exists(_data.LocalFilePath))
            return false;
        TextAsset asset = LoadEmbedded(_data.EmbeddedPath) ?? LoadEmbedded(_data.EmbeddedFileName);
        if (asset == null)
        {
            Debug.LogWarning("No embedded file for " + _data.LocalFilePath);
            return false;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(_data.LocalFilePath));
        File.WriteAllBytes(_data.LocalFilePath, asset.bytes);
        return true;
    }

    private static TextAsset LoadEmbedded(string path)
    {
        return string.IsNullOrEmpty(path) ? null : Resources.Load<TextAsset>(Path.ChangeExtension(path, null));
    }

    private IEnumerator DownloadRoutine()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Complete(DownloadResult.NoWifi, null);
            yield break;
        }

        var md5Request = UnityWebRequest.Get(_data.Md5Url);
        md5Request.timeout = TimeoutSeconds;
        yield return md5Request.SendWebRequest();
        if (!Succeeded(md5Request))
        {
            Complete(TimedOut(md5Request) ? DownloadResult.Timeout : DownloadResult.DownloadMd5Failed, null);
            yield break;
        }

        string md5 = md5Request.downloadHandler.text.Trim();
        if (File.Exists(_data.LocalFilePath) && string.Equals(md5, GetMd5(File.ReadAllBytes(_data.LocalFilePath)), StringComparison.OrdinalIgnoreCase))
        {
            Complete(DownloadResult.Ok, null);
            yield break;
        }

        var request = UnityWebRequest.Get(_data.Url);
        request.timeout = TimeoutSeconds;
        yield return request.SendWebRequest();
        if (!Succeeded(request))
        {
            Complete(TimedOut(request) ? DownloadResult.Timeout : DownloadResult.DownloadJsonFailed, null);
            yield break;
        }

        string content = _data.IsZip ? Unzip(request.downloadHandler.data) : request.downloadHandler.text;
        Complete(content != null ? DownloadResult.Ok : DownloadResult.DownloadJsonFailed, content);
    }

    // архив с файлом данных: текст файла с именем встроенной копии (или первого), null если архив не читается
    private string Unzip(byte[] bytes)
    {
        try
        {
            using (var zip = Ionic.Zip.ZipFile.Read(new MemoryStream(bytes)))
            {
                var entry = zip.Entries.FirstOrDefault(e => Path.GetFileName(e.FileName) == _data.EmbeddedFileName) ?? zip.Entries.FirstOrDefault();
                if (entry == null)
                    return null;
                using (var reader = new StreamReader(entry.OpenReader()))
                    return reader.ReadToEnd();
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Zip download can't be read: " + _data.Url + " " + e.Message);
            return null;
        }
    }

    private static bool Succeeded(UnityWebRequest request)
    {
        return !request.isNetworkError && !request.isHttpError && request.downloadHandler != null;
    }

    private static bool TimedOut(UnityWebRequest request)
    {
        return request.error != null && request.error.IndexOf("timeout", StringComparison.OrdinalIgnoreCase) >= 0;
    }

    private static string GetMd5(byte[] bytes)
    {
        using (var md5 = MD5.Create())
        {
            var sb = new StringBuilder();
            foreach (byte b in md5.ComputeHash(bytes))
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }
    }

    private void Complete(DownloadResult result, string content)
    {
        Debug.Log("Download " + _data.Url + ": " + result);
        DownloadCompleteAction?.Invoke(result, content);
        Destroy(gameObject);
    }
}
