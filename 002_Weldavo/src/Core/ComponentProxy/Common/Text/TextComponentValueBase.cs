/*
 * Base for behaviours that write a string into an ITextable chosen through a serialized field,
 * such as LocalizedTextModule. Reset and OnValidate resolve the field against this object.
 */
using Weldavo.Core.Fields;
using Weldavo.Core.Interfaces;
using UnityEngine;

namespace Weldavo.Core.ComponentProxy.Common.Text
{
    public class TextComponentValueBase : MonoBehaviour, IValidatable
    {
        [SerializeField]
        private MonoBehaviorField _target = new MonoBehaviorField();
        protected ITextable Textable
        {
            get { return _target.Get<ITextable>(); }
        }

        public virtual void Reset()
        {
            OnValidate();
        }

        public virtual void OnValidate()
        {
            _target.ValidateField<ITextable>(this.gameObject);
        }

        protected virtual void SetText(string text)
        {
            // A missing target logs the type and object name and drops the text.
            if (Textable == null)
            {
                Debug.LogWarningFormat("{0} ({1}) target is null", this.GetType().Name, this.gameObject.name);
                return;
            }
            Textable.text = text;
        }
    }
}
