/*
 * Base data for tournament module injections. It forwards the prefab path, root ID, instance ID
 * and order to ModuleInjection and keeps the TournamentModel for the module to read. The
 * constructor is protected, so only subclasses create it, and order defaults to int.MaxValue.
 */
using Events.UIEvents;
using Events.UIEvents.Town;
using DG.Tweening;
using Match3;
using UI.Components.Module;
using UI.Core.Components;
using UI.Core.Popup;
using UI.Core.State;
using Weldavo.Core.ComponentProxy.Common.Text;
using UI.Common.Timer;
using SelfOrderableEventChain.Resumers;
using UI;
using Utils;
using UnityEngine.AddressableAssets;
using UnityEngine.AddressableAssets.Components;
using UnityEngine.UI;
using UI.Common.Avatars;
using Weldavo.Core.Helpers;
using Weldavo.Core.Common;
using UI.Widgets;
using Welrafen.MCMU.GD;
using UnityEngine.Animations;
using Welrafen.MCMU.Managers.LocaleManager;
using Utils.LocaleData;
using UI.Common.Tooltip;
using UI.Common.ProgressBar;
using UnityEngine.UI.Extensions;
using TMPro;
using Weldavo.Core.Extensions;
using UI.Common.RewardModule;
namespace LoadableContent.Tournament.UI
{
    public class TournamentInjection : ModuleInjection
    {
        public readonly TournamentModel Model;

        protected TournamentInjection(TournamentModel model, string path, string rootID, string instanceID, int order = int.MaxValue)
            : base(path, rootID, instanceID, order)
        {
            Model = model;
        }
    }
}
