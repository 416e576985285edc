/*
 * A requirement checked against game data and player progress, returning pass or fail.
 */
namespace Welrafen.MCMU.GD {
    public interface IGDRequirement {
        bool Check(GameData gameData, PlayerProgress playerProgress);
    }
}
