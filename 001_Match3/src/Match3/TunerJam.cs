using DG.Tweening;
using UnityEngine;

namespace Match3 {
    public class TunerJam : VisualHolder {
        public readonly IPoint Pos;

        public TunerJam(IPoint pos) {
            Pos = pos;
        }

        public string GetPrefabName() {
            return "Prefabs/Match3Elements/PREF_Tuner_Jam";
        }

        // разлитый джем появляется из точки, загруженный с уровнем - сразу
        public void HandleAppear(bool withAnim) {
            if (!withAnim) return;
            GameObject.transform.localScale = Vector3.zero;
            GameObject.transform.DOScale(1f, 0.3f);
        }
    }
}
