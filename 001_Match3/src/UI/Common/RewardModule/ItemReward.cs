/*
 * Fills a single reward item view from an ItemRewardInjection, showing its icon from an atlas and
 * its count run through Localize and LocalizeAsTime.
 */
using UI.Common.RewardModule;

namespace UI.Common.RewardModule
{
    using Weldavo.Core.Common;
    using Welrafen.MCMU.GD;
    using Welrafen.MCMU.Managers;
    using Welrafen.MCMU.Managers.LocaleManager;
    using UI.Components.Module;
    using Utils.LocaleData;
    using Weldavo.Core.Components.Buttons;

    using Weldavo.MiscMobile.Vibration;
    
    public class ItemReward : UIModule
    {
        public ImageAndTextView View;
        public override void Initialize(GameSession session, ModuleInjection injection)
        {
            base.Initialize(session, injection);
            
            // The injection must be an ItemRewardInjection; any other type makes this cast throw
            // InvalidCastException.
            var reward = ((ItemRewardInjection)injection).Reward;
            View.SetImageFromAtlas(reward.Icon, reward.IconAtlas);
            View.SetText(reward.Count.Localize().LocalizeAsTime());
        }
    }
}
