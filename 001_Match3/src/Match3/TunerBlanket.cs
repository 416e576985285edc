/*
 * Blanket obstacle at a fixed cell with a counter that counts down to completion. curValue is what
 * is shown now. valueAfterAnim is updated ahead of time so game logic can know completion before
 * animations end. Display calls go to the BlanketLinker found on the attached GameObject.
 */
using UnityEngine;

namespace Match3 {
    public class TunerBlanket : VisualHolder
    {
        public readonly IPoint Pos;
        public readonly BlanketObjectData Data;

        private int curValue;
        private int valueAfterAnim;

        private BlanketLinker linker;

        public TunerBlanket(IPoint pos, BlanketObjectData data) {
            Pos = pos;
            Data = data;

            // No linker exists yet, so this only stores the value.
            SetValue(data.count);

            valueAfterAnim = curValue;
        }

        public void SetValue(int value) {
            curValue = value;

            if (linker != null) {
                linker.SetValue(value);
            }
        }

        /// <summary>
        /// InitVisual sets the value back to Data.count, so the stored and shown counter restart
        /// from the data here.
        /// </summary>
        public override void SetGameObject(GameObject go) {
            base.SetGameObject(go);

            linker = go.GetComponent<BlanketLinker>();

            InitVisual();
        }
        
        public string GetPrefabName() {
            return "Prefabs/Match3Elements/PREF_Tuner_Blanket";
        }

        void InitVisual() {
            SetValue(Data.count);

            if (linker != null) {
                linker.Init(Data);
            }
        }

        public bool IsComplete() {
            return curValue <= 0;
        }

        public void ValueChanged(int delta) {
            // Clamped at zero. Example: curValue 2 with delta -5 gives 0.
            SetValue(Mathf.Max(0, curValue + delta));
        }

        public void ValueWillBeChangedAfterAnim(int delta) {
            valueAfterAnim = Mathf.Max(0, valueAfterAnim + delta);
        }
        
        public bool WillBeCompletedAfterAnim() {
            // True if the counter is already at zero or the pending value will reach zero.
            return IsComplete() || valueAfterAnim <= 0;
        }

        /// <summary>
        /// Unlike the methods around it, these target getters do not check for a linker, so call
        /// them only after SetGameObject.
        /// </summary>
        public Vector3 GetChipTargetPos() {
            return linker.GetChipTargetPos();
        }

        public Vector3 GetChipTargetScale() {
            return linker.GetChipTargetScale();
        }

        public Transform GetChipTargetParent() {
            return linker.GetChipTargetParent();
        }

        public Quaternion GetChipTargetRotation() {
            return linker.GetChipTargetRotation();
        }

        public void PlayDestroy() {
            if (linker != null) {
                linker.PlayDestroy();
            }
        }

        public CustomImmediate_LogicProcess GetBlanketDestroyProcess(float duration) {
            if (linker != null) {
                return linker.GetBlanketDestroyProcess(duration);
            }

            return null;
        }

        public void DestroyVisual() {
            if (linker != null) {
                GameObject.Destroy(GameObject);
            }
        }
    }
}
