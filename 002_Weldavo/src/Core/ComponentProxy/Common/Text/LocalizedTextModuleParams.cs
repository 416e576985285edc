/*
 * Feeds a string array of format parameters to a LocalizedTextModule on the same object and
 * relocalizes it whenever enabled or given new parameters.
 */
using Weldavo.Core.Interfaces;
using UnityEngine;

namespace Weldavo.Core.ComponentProxy.Common.Text
{
    public class LocalizedTextModuleParams : MonoBehaviour, IValidatable
    {
        public string[] Params;

        [SerializeField]
        LocalizedTextModule _target;

        public void OnValidate()
        {
            // Only fills an empty target, so a module assigned by hand is kept.
            if (_target == null)
            {
                _target = this.GetComponent<LocalizedTextModule>();
            }
        }

        public void SetParams(string[] array)
        {
            Params = array;
            ApplyParams();
        }

        protected virtual void OnEnable()
        {
            ApplyParams();
        }

        public void ApplyParams()
        {
            // Without a target, parameters are stored but nothing is applied.
            if (_target == null)
            {
                return;
            }
            _target.SetKeyParams(Params);
            _target.DoLocalize();
        }
    }
}
