/*
 * Expedition dialogue characters; None comes first and is the default value.
 */
namespace Expeditions.Narrative
{
    public enum ExpeditionDialogueCharacter
    {
        None,
        
        Expeditions_Jenny,
        Expeditions_Robert,
        Expeditions_Grandpa
    }
}
