/*
 * Plays the comics for a world, or completes at once when no comics prefab exists for it.
 */
using System;
using Events.UIEvents.Town;
using Helpers.Log;
using UI;
using UI.ComicsPlayerUI;
using Utils;

namespace EventHandlers
{
    public class OpenComicsPlayerUIHandler : EventHandler<OpenComicsPlayerUIEvent>
    {
        public override void Handle(GameSession gameSession, OpenComicsPlayerUIEvent e)
        {
            // World indices are zero-based while ids are one-based: WorldIndex 0 maps to
            // "world_1".
            string comicsId = $"world_{e.WorldIndex + 1}";
            if (ComicsPlayerUI.LoadPrefab(comicsId) == null)
            {
                // Invoking Complete here lets any flow that waits on the comics carry on without
                // them.
                e.Complete?.Invoke();
                
                LogHelper.LogErrorFormat(LogLevel.Debug, "No comics prefab with id {0}", comicsId);

                return;
            }
            
            ComicsPlayerUI comicsPlayerUI = UiManager.GetOrCreateUi<ComicsPlayerUI>(gameSession);
            comicsPlayerUI.Initialize(comicsId, e.Skipped, e.Complete);
            comicsPlayerUI.Show();
            comicsPlayerUI.Play();
        }
    }
}
