using System.Collections.Generic;

namespace Welrafen.MCMU.Managers.Messages
{
    public static class MessageRequestExtensions
    {
        /// <summary>Adds what the messaging server needs with every request: the game, the platform and the client version.</summary>
        public static void AddMessageParamsToReqeust(this Dictionary<string, string> parameters)
        {
            parameters["game"] = "sytarex";
            parameters["sn"] = DeviceManager.OS;
            parameters["version"] = DeviceManager.Version;
        }
    }
}
