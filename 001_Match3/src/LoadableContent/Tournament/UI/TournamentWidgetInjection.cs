using UI.Widgets;
using BestHTTP.Forms;
using TMPro;
using UI.Components.Module;
using Utils;
using Wheel;
using Match3;
using Core.Extensions;
using Events.UIEvents;
using Events.UIEvents.Town;
using UnityEngine;
using UI.Common.Timer;
using SelfOrderableEventChain.Entries;
using UI;
using GameMode = Match3.GameMode;
using Wheel.Common;
using GameEntities.Helpers;
using Services.Multithreading;
using Services.AnalyticsSystems;
using Weldavo.Core.ComponentProxy.Common.Text;
using Lofelt.NiceVibrations;
using ITransaction = SocialSdks.Payment.ITransaction;
using ClientConfigModule.Api.Interface.DataAliasing;
using Services.AnalyticsSystems.CheatersMonitoring;
using UI.Core.State;
using DG.Tweening;
using UI.Common.CollectableView;
using UI.Common.CollectableItemBehavior;
using Utils.LocaleData;
using Wheel.Interface;
using LifeCalileoModule.Api.Interface;
using Disposable;
using Events.Common.Cheater;
using UI.Common;
using static Wheel.Wheel;
using Attributes.PlayerSettings;
using Utils.GD;
using ClientGameUtils.Extensions;
using LoadableContent.Tournament.Match3;

namespace LoadableContent.Tournament.UI
{
    public class TournamentWidgetInjection : TournamentInjection
    {
        public TournamentWidgetInjection(TournamentModel model, string prefab, string rootID)
            : base(model, $"Assets/Events/Tournament/{model.TemplateID}/Prefabs/Inject/{prefab}.prefab", rootID, model.ID, 2)
        {
        }
    }
}
