using System;
using Welrafen.Helpers.JSON;
using UnityEngine;

namespace Welrafen.MCMU.GD
{
    /// <summary>Reads the game data file (decrypted JSON); null where it can not be read or misses a needed table.</summary>
    public static class GameDataFileReader
    {
        public static SerializableGameData DeserialiseGameData(string json)
        {
            if (string.IsNullOrEmpty(json))
                return null;
            try
            {
                SerializableGameData gameData = json.Deserialize<SerializableGameData>();
                return gameData != null && gameData.IsValid() ? gameData : null;
            }
            catch (Exception e)
            {
                Debug.LogError("Game data can not be read: " + e.Message);
                return null;
            }
        }
    }
}
