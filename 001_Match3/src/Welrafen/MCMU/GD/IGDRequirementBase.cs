/*
 * Contract for a requirement checked against game data and player progress.
 */
namespace Welrafen.MCMU.GD
{
    public interface IGDRequirementBase
    {
        bool Check(GameData gameData, PlayerProgress playerProgress);
    }
}
