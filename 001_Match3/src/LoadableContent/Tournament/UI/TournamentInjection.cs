using Events.UIEvents;
using Events.UIEvents.Canary;
using Events.UIEvents.Town;
using Services.Multithreading;
using DG.Tweening;
using Match3;
using GameEntities.Helpers;
using UI.Common.EventParticle;
using UI.Components.Module;
using UI.Core.Components;
using UI.Core.Popup;
using UI.Core.State;
using ClientConfigModule.Api.Interface.DataAliasing;
using Weldavo.Core.ComponentProxy.Common.Text;
using TournamentModule.API.Events.Canary;
using UI.Common.Timer;
using UI.Common.CollectableView;
using SelfOrderableEventChain.Resumers;
using Events.Common.Cheater;
using UI;
using Utils;
using UnityEngine.AddressableAssets;
using UnityEngine.AddressableAssets.Components;
using UnityEngine.UI;
using Core.Utils;
using UI.Common.Avatars;
using Weldavo.Core.Helpers;
using Weldavo.Core.Common;
using TournamentModule.API.Events.Canary.Bonus;
using UI.Widgets;
using Welrafen.MCMU.GD;
using Welrafen.Goil.GD;
using UnityEngine.Animations;
using Welrafen.MCMU.Managers.LocaleManager;
using Utils.LocaleData;
using Utils.GD;
using GameEntities.Systems.Tutorial;
using UI.Common.Tooltip;
using GameDataModule.API;
using UI.Common.ProgressBar;
using TournamentModule.Implementation.Canary;
using UnityEngine.UI.Extensions;
using TMPro;
using Attributes.Camera;
using UI.Lobby.Auxiliary;
using Weldavo.Core.Extensions;
using ColorImageParser;
using UI.Common.RewardModule;
using UIAction = UI.UIAction;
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
