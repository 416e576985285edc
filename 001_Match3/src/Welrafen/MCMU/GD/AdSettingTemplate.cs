/*
 * Game-data entry holding one string Value; neither validation step checks anything.
 */
namespace Welrafen.MCMU.GD
{
    public class AdSettingTemplate : GameDataTemplateBase
    {
        public readonly string Value;

        public override void ValidateSelf()
        {
        }

        public override void ValidateReferences(GameData gameData)
        {
        }
    }
}
