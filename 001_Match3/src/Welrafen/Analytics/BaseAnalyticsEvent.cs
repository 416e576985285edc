using System.Collections.Generic;
using System.Reflection;

namespace Welrafen.Analytics
{
    /// <summary>
    /// An analytics event: its name is the class name, its parameters are its public fields.
    /// </summary>
    [System.Serializable]
    public abstract class BaseAnalyticsEvent
    {
        public virtual string Name => GetType().Name;

        public virtual Dictionary<string, object> GetParameters()
        {
            var parameters = new Dictionary<string, object>();
            foreach (var field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var value = field.GetValue(this);
                if (value != null)
                    parameters[field.Name] = value;
            }
            return parameters;
        }
    }
}
