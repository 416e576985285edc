/*
 * An expedition popup that asks whether to restart the level. Confirming closes it and, through
 * TryShowAirBalloonWarning, either restarts inside the level editor or opens the expedition
 * booster suggestion.
 */
using System.Collections.Generic;
using UI.BoostersUI;
using Analytics;
using Events.UIEvents;
using JetBrains.Annotations;
using LoadableContent.Expeditions;
using Match3;
using UI.Bank.BundleBankUI;
using UI.ExitLevelUI;
using Utils;

namespace UI.RestartLevelUI
{
    public class ExpeditionsRestartLevelUI : ExpeditionsExitMatch3UIBase
    {
        [UIAction, UsedImplicitly]
        public void OnRestartClick()
        {
            // The button sound and the restart step are bundled into one container, which is
            // passed to TryShowAirBalloonWarning both as an event list and through its Execute
            // method.
            UIEventsContainer restartEvent = new UIEventsContainer(new List<UIEventBase>
            {
                new ActionEvent(PlayButtonSound),
                new ActionEvent(() =>
                {
                    if (Constants.Instance.GameLoadType == GameLoadType.LEVEL_EDITOR)
                    {
                        M3Core.Instance.LevelEditor_Restart();
                    }
                    else
                    {
                        // Outside the level editor, the restart goes through the expedition
                        // booster suggestion and does not reload the level directly.
                        ExpeditionsBoosterSuggestUI.TryShow(GameSession, M3Core.Instance.Match3Context);
                    }
                }),
            });

            Close();

            // The first container only closes a popup and is passed as the warning's other choice.
            M3Core.Instance.TryShowAirBalloonWarning(
                GameSession,
                new UIEventsContainer(new ActionEvent(Close)),
                restartEvent,
                restartEvent.Execute
            );
        }

        [UIAction, UsedImplicitly]
        public void OnNoClick()
        {
            Close();
            PlayButtonSound();
        }
    }
}
