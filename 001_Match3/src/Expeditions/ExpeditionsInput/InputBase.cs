/*
 * Base for camera input handlers with Update, IsActive and Execute steps against a shared camera
 * behaviour. Break defaults to true, and Append creates the sub-handler list on first use and
 * returns this for chaining.
 */
using System.Collections.Generic;

namespace Expeditions.ExpeditionsInput
{
    public abstract class InputBase
    {
        public Camera.ExpeditionsCameraBehaviour CameraBehaviour;
        
        public List<InputBase> SubActive;

        public abstract void Update(bool blockedByUI);
        public abstract void Execute();

        public abstract bool IsActive();
        
        public virtual bool Break() => true;

        public InputBase Append(InputBase sub)
        {
            SubActive = SubActive ?? new List<InputBase>();
            SubActive.Add(sub);
            return this;
        }
    }
}
