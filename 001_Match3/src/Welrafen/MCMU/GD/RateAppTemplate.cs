/*
 * Holds one AfterLevelComplete number from game data. Neither validation step checks it, so any
 * value is accepted.
 */
using Weldavo.Core.Extensions;
using Welrafen.Helpers.JSON;
using Match3;
using Newtonsoft.Json;

namespace Welrafen.MCMU.GD
{
    public class RateAppTemplate : GameDataTemplateBase
    {
        public readonly int AfterLevelComplete;

        public override void ValidateSelf()
        {
        }

        public override void ValidateReferences(GameData gameData)
        {
        }
    }
}
