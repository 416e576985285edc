/*
 * Warning module that shows the icon of the tier one below the current one. The tier must
 * therefore be at least 1, or the list index is out of range.
 */
using Weldavo.Core.Common;
using UI.Common.Tooltip;
using UI.Components.Module;
using UnityEngine.UI;
using UnityEngine;

namespace LoadableContent.MagicPouch.UI
{
    public class MagicPouchWarning : UIModule
    {
        public ImageAndTextView View;
        
        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            var model = ((MagicPouchWarningInjection) injection).Model;
            View.SetImage(model.GetIconConfig(model.Tier - 1).Icon);
        }
    }
}
