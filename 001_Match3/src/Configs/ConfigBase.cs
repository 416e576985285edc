/*
 * Base asset type whose subclasses must read their settings from game data.
 */
using Welrafen.MCMU.GD;
using UnityEngine;

namespace Configs
{
    public abstract class ConfigBase: ScriptableObject
    {
        public abstract void Parse(GameData gameData);
    }
}
