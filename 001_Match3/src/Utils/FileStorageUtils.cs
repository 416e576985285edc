using System;
using System.IO;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Чтение и запись текстовых файлов на устройстве (в папке Application.persistentDataPath).
    /// </summary>
    public static class FileStorageUtils
    {
        public static string LoadTextFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            try
            {
                return File.ReadAllText(path);
            }
            catch (Exception e)
            {
                Debug.LogError("Can't read file " + path + ": " + e.Message);
                return null;
            }
        }

        public static void SaveTextFile(string path, string text)
        {
            try
            {
                var directory = Path.GetDirectoryName(path);
                if (!string.IsNullOrEmpty(directory))
                    Directory.CreateDirectory(directory);
                File.WriteAllText(path, text ?? string.Empty);
            }
            catch (Exception e)
            {
                Debug.LogError("Can't write file " + path + ": " + e.Message);
            }
        }

        public static void DeleteFile(string path)
        {
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
                File.Delete(path);
        }

        public static void SaveFileToPersistent(string directory, string fileName, string text)
        {
            SaveTextFile(Path.Combine(Application.persistentDataPath, directory, fileName), text);
        }

        public static string LoadFileFromPersistent(string directory, string fileName, bool logMissing)
        {
            var path = Path.Combine(Application.persistentDataPath, directory, fileName);
            if (logMissing && !File.Exists(path))
                Debug.LogWarning("File not found: " + path);
            return LoadTextFile(path);
        }
    }
}
