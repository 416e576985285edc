/*
 * Asset base whose subclasses must supply a default name prefix. OnValidate runs the base
 * validation first and then compares the asset name with that prefix.
 */
namespace Weldavo.Core.ScriptableObject
{
    public abstract class WithDefaultPrefix : SelectableScriptableObject
    {
        protected abstract string GetDefaultPrefix { get; }

        public override void OnValidate()
        {
            base.OnValidate();
            CheckDefaultPrefix();
        }

        private void CheckDefaultPrefix()
        {
            if (name.Contains(GetDefaultPrefix))
            {
                return;
            }
        }
    }
}
