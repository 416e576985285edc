/*
 * Picks a per-screen transform setup from a DynamicTransformContainer and applies it to a target
 * Transform. Apply asks the container for a coefficient built from the current screen width and
 * height, looks up the binding for that coefficient and applies its TransformData to Target. It
 * runs on enable, from the inspector button, or on demand after Load or Set has swapped the
 * container.
 */
namespace DynamicTransform
{
    using UnityEngine;
    using Sirenix.OdinInspector;

    public class DynamicTransformBehaviour : MonoBehaviour
    {
        [InlineEditor(InlineEditorModes.GUIOnly)]
        public DynamicTransformContainer Container;
        public Transform Target;

        /// <summary>
        /// Falls back to this object's own transform when Target is left empty in the inspector.
        /// </summary>
        private void OnValidate()
        {
            if (Target == null)
                Target = transform;
        }

        private void OnEnable()
        {
            Apply();
        }

        [Button]
        public void Apply()
        {
            if (!IsValid())
                return;
            
            var binding = GetCurrentBinding();
            if (binding == null)
                return;

            binding.TransformData.Apply(Target);
        }

        public void Load(string path, params object[] parms)
        {
            // Fills the placeholders in path, so "Layouts/{0}" with "phone" gives "Layouts/phone".
            // On a failed load the address is logged and the old Container is kept.
            var addr = string.Format(path, parms); 
            var container = Weldavo.Core.ResourcesProxy.Load<DynamicTransformContainer>(addr);
            if (container == null)
            {
                Debug.LogError(addr);
                return;
            }

            Container = container;
        }

        public void Set(Transform tartet , DynamicTransformContainer container)
        {
            Target = tartet;
            Container = container;
        }

        private float GetCurrentCoefficient()
        {
            return Container.GetCoefficient(ScreenHelper.width, ScreenHelper.height);
        }

        /// <summary>
        /// Возвращает настройки нужного устройства
        /// </summary>
        public DynamicTransformBinding GetCurrentBinding()
        {
            // This does not check Container itself. Apply guards it through IsValid, so direct
            // callers need a Container set first.
            var coefficient = GetCurrentCoefficient();
            return Container.GetBinding(coefficient);
        }

        private bool IsValid()
        {
            return Container != null && Target != null;
        }
    }
}
