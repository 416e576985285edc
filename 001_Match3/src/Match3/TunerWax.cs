/*
 * Wax obstacle marker storing its board cell and the resource path of its prefab.
 */
namespace Match3 {
    public class TunerWax : VisualHolder {
        public readonly IPoint Pos;
        
        public TunerWax(IPoint pos) {
            Pos = pos;
        }

        public string GetPrefabName() {
            return "Prefabs/Match3Elements/PREF_Tuner_Wax";
        }
    }
}
