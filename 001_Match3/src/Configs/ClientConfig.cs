/*
 * Asset that holds the chain config and forwards game data to it. Chain must be assigned before
 * Parse runs.
 */
using Welrafen.MCMU.GD;
using UnityEngine;

namespace Configs
{
    [CreateAssetMenu(menuName = "SYTAREX/Config/Client", fileName = "ClientConfig")]
    public class ClientConfig : ScriptableObject
    {
        public ChainConfig Chain;

        public void Parse(GameData gameData)
        {
            Chain.Parse(gameData);
        }

    }
}
