/*
 * Donut box variant of the multi-level linker proxy. It caches the component cast to
 * DonutBoxObjectLinker on enable and forwards hits to it, filling the cache on first hit if it is
 * still empty.
 */
using Weldavo.Core.Extensions;
using Match3;
using UnityEngine;

namespace HelpEditor
{
    public class DonutBoxObjectLinkerProxy : MultiLevelObjectLinkerProxy
    {
        private DonutBoxObjectLinker linker;

        protected override void OnEnable()
        {
            base.OnEnable();
            
            InitLinker();
        }

        private void InitLinker()
        {
            if(Component != null)
                linker = (Component as DonutBoxObjectLinker);
        }

        protected override void OnHit()
        {
            // A component of another type leaves linker null after the cast.
            if(linker == null) InitLinker();
            linker.OnHit();
        }
    }
}
