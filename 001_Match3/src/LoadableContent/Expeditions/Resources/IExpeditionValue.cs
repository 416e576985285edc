/*
 * A counted expedition value with a maximum, readiness and usability checks, and a change event
 * carrying the value and an int.
 */
using System;

namespace LoadableContent.Expeditions.Resources
{
    public interface IExpeditionValue
    {
        int GetCount();

        float GetPercent();

        bool IsReady();

        bool CanUse();

        event Action<IExpeditionValue, int> OnValueChanged;

        void Add(int count);

        int GetMax();

        int DeltaToMax();
    }
}
