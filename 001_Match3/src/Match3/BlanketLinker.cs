using UnityEngine;

namespace Match3 {
    // вид покрывала: растягивается на свою область, показывает сколько фишек осталось собрать и куда они летят
    public class BlanketLinker : MonoBehaviour
    {
        public SpriteRenderer Background;
        public SpriteRenderer ColorIcon;
        public Sprite[] ColorSprites;
        public TextMesh Text;
        public Transform ChipTarget;
        public GameObject DestroyFx;

        private Vector3 _startScale = Vector3.one;

        public void Init(BlanketObjectData data) {
            if (Background != null) {
                Background.size = data.size;
            }
            if (ChipTarget != null) {
                ChipTarget.localPosition = new Vector3((data.size.x - 1f) / 2f, -(data.size.y - 1f) / 2f, ChipTarget.localPosition.z);
            }
            if (ColorIcon != null && ColorSprites != null && data.type >= 0 && data.type < ColorSprites.Length) {
                ColorIcon.sprite = ColorSprites[data.type];
            }
            _startScale = transform.localScale;
        }

        public void SetValue(int value) {
            if (Text != null) {
                Text.text = value.ToString();
            }
        }

        public void PlayDestroy() {
            if (DestroyFx != null) {
                DestroyFx.SetActive(true);
            }
        }

        // покрывало сворачивается: progress от 0 до 1
        public void BlanketDestroy_VisualUpdate(float progress) {
            transform.localScale = Vector3.Lerp(_startScale, Vector3.zero, Mathf.Clamp01(progress));
        }

        public Vector3 GetChipTargetPos() {
            return GetChipTargetParent().position;
        }

        public Vector3 GetChipTargetScale() {
            return GetChipTargetParent().lossyScale;
        }

        public Transform GetChipTargetParent() {
            return ChipTarget != null ? ChipTarget : transform;
        }

        public Quaternion GetChipTargetRotation() {
            return GetChipTargetParent().rotation;
        }

        public CustomImmediate_LogicProcess GetBlanketDestroyProcess(float duration) {
            return new CustomImmediate_LogicProcess(null, () => _startScale = transform.localScale,
                () => Destroy(gameObject), BlanketDestroy_VisualUpdate, duration);
        }
    }
}
