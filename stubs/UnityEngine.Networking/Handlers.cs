// Stand-in for Unity's download and upload handlers (UnityEngine.Networking): a download handler keeps the bytes
// the request received (text decodes them as UTF-8); an upload handler keeps the bytes to send and their type.
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private byte[] _data;
        private bool _disposed;

        public byte[] data => _data;
        public string text => _data == null ? "" : Encoding.UTF8.GetString(_data);

        internal virtual void ReceiveData(byte[] bytes)
        {
            if (_disposed) return;
            _data = bytes;
        }

        internal virtual void CompleteContent()
        {
        }

        internal void Release()
        {
            _disposed = true;
            _data = null;
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    /// <summary>Receives an asset bundle's bytes; once received, the bundle is recorded in Caching under its
    /// version and read as an (empty) AssetBundle: the stand-in can't unpack the engine's bundle format.</summary>
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        internal string Name;
        internal Hash128? Version;

        internal override void ReceiveData(byte[] bytes)
        {
            base.ReceiveData(bytes);
            if (Version.HasValue) Caching.Add(Name, Version.Value);
        }

        public static AssetBundle GetContent(UnityWebRequest www) =>
            www.downloadHandler is DownloadHandlerAssetBundle h && h.data != null ? new AssetBundle { name = h.Name } : null;
    }

    public class UploadHandler
    {
        private readonly byte[] _data;

        internal UploadHandler(byte[] data)
        {
            _data = data;
        }

        internal byte[] data => _data;
        public string contentType { get; set; } = "application/octet-stream";
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) : base(data)
        {
        }
    }

    /// <summary>Receives an image: its bytes are read as a texture of the size a PNG header gives (nothing is
    /// decoded: the stand-in draws nothing); other data gives no texture.</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public static Texture2D GetContent(UnityWebRequest www)
        {
            var bytes = www.downloadHandler?.data;
            if (bytes == null || bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return null;
            int width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
            int height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
            return new Texture2D(width, height);
        }
    }
}
