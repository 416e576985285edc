/*
 * Layered tile obstacle at a fixed cell. Hit lowers Level and plays a sound, and the attached
 * MultiLevelObjectLinker draws the matching level.
 */
namespace Match3 {
    public class TunerTile : VisualHolder {
        public readonly IPoint Pos;

        public int Level { get; private set; }

        public TunerTile(IPoint pos, int level) {
            Level = level;
            Pos = pos;
        }

        public void Hit() {
            // Level has no lower bound here; the linker clamps it through AdaptLevel. Call
            // ActualizeGameObjectByLevel afterwards to update the visual.
            Level--;
            M3Core.Instance.GameSounds.PlaySound(AudioClipName.ice_stamp);
        }

        public string GetPrefabName(bool haveUndertile) {
            return haveUndertile
                ? "Prefabs/Match3Elements/PREF_Tuner_Tile_WithUndertile"
                : "Prefabs/Match3Elements/PREF_Tuner_Tile";
        }

        public void ActualizeGameObjectByLevel() {
            GameObject.GetComponent<MultiLevelObjectLinker>().SetNewLevel(Level);
        }

        public string GetDestroyFxOfLevel(int level) {
            return GameObject.GetComponent<MultiLevelObjectLinker>().GetDestroyFxOfLevel(level);
        }
    }
}
