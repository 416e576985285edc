using System.IO;
using UnityEngine;

namespace Welrafen.MCMU.Managers.LocaleManager
{
    /// <summary>
    /// A text file the game downloads and keeps locally: read from the local copy if there is one, else from the
    /// copy shipped in the game's resources (by file name). Result tells where the text came from.
    /// </summary>
    public class LoadableTextAsset
    {
        private readonly string _localPath;
        private readonly string _fileName;

        public string Result { get; private set; }

        public LoadableTextAsset(string localPath, string fileName)
        {
            _localPath = localPath;
            _fileName = fileName;
        }

        public string Load()
        {
            if (!string.IsNullOrEmpty(_localPath) && File.Exists(_localPath))
            {
                Result = _localPath;
                return File.ReadAllText(_localPath);
            }

            var asset = Resources.Load<TextAsset>(Path.GetFileNameWithoutExtension(_fileName));
            if (asset != null)
            {
                Result = "Resources/" + _fileName;
                return asset.text;
            }

            Result = "nowhere: no " + _fileName;
            return string.Empty;
        }
    }
}
