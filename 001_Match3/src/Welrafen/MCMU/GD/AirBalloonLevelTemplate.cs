/*
 * Game-data level entry with a level number and a difficulty; it has no validation.
 */
namespace Welrafen.MCMU.GD
{
    public class AirBalloonLevelTemplate : GameDataTemplateBase
    {
        public readonly int LevelNum;
        public readonly int Difficulty;

        /// <summary>
        /// Zero-based index, so LevelNum 1 gives 0.
        /// </summary>
        public int LevelInd => LevelNum - 1;

        public override void ValidateSelf()
        {
        }

        public override void ValidateReferences(GameData gameData)
        {
        }
    }
}
