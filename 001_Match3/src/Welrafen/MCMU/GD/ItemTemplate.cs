/*
 * Item definition whose Name and Icon must both be non-empty; it references nothing else.
 */
namespace Welrafen.MCMU.GD
{
    public class ItemTemplate : GameDataTemplateBase
    {
        public readonly string Name;
        public readonly string Icon;

        public override void ValidateSelf()
        {
            ValidateStringNotEmpty(Name);
            ValidateStringNotEmpty(Icon);
        }

        public override void ValidateReferences(GameData gameData)
        {
        }
    }
}
