/*
 * Injection for the main-screen tournament widget. It builds the prefab path from the template ID
 * and the given prefab name, e.g. "Widget" gives .../Prefabs/Inject/Widget.prefab, and mounts it
 * at rootID with the model ID and order 2.
 */
using UI.Widgets;
using BestHTTP.Forms;
using TMPro;
using UI.Components.Module;
using Utils;
using Match3;
using Events.UIEvents;
using Events.UIEvents.Town;
using UnityEngine;
using UI.Common.Timer;
using SelfOrderableEventChain.Entries;
using UI;
using Weldavo.Core.ComponentProxy.Common.Text;
using Lofelt.NiceVibrations;
using UI.Core.State;
using DG.Tweening;
using Utils.LocaleData;
using UI.Common;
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
