/*
 * Passes expedition events on to the quest, NPC, dialogue and tutorial managers that the session
 * owns. Animated despawns and completed map objects go to quests by brush hash, and again by id
 * when the object has a non-empty id. Each exploration delta is replayed cell by cell to the
 * tutorial, NPC, quest and dialogue managers, in that order. OnEvent returns true for every event,
 * and Dispose only drops the cached manager references.
 */
using Weldavo.Core.Extensions;

namespace Expeditions.Managers
{
    public class ExplorationEventDispatcher : ExpeditionManagerBase
    {
        private ExpeditionSession _expeditionSession;
        private Narrative.Quests.QuestsManager _quests;
        private Narrative.NPCManager _npc;
        private Narrative.DialoguesManager _dialogues;
        private Tutorial.TutorialManager _tutorial;

        /// <summary>
        /// Takes the managers from the session once, so they must already exist when this
        /// dispatcher is built; if the session later swaps a manager, this class keeps calling the
        /// old one.
        /// </summary>
        public ExplorationEventDispatcher(ExpeditionSession expeditionSession)
        {
            _expeditionSession = expeditionSession;
            _quests = _expeditionSession.QuestsManager;
            _npc = _expeditionSession.NpcManager;
            _dialogues = _expeditionSession.DialoguesManager;
            _tutorial = _expeditionSession.TutorialManager;
        }

        public override bool OnEvent(Map.Events.ExpeditionEvent expeditionEvent)
        {
            switch (expeditionEvent)
            {
                case Map.Events.DespawnObjects despawnObjects:
                    // Despawns without animation are skipped, so quests only count animated
                    // removals as destroyed objects.
                    if (!despawnObjects.Animate)
                    {
                        break;
                    }

                    foreach (var element in despawnObjects.Elements)
                    {
                        // The same object is reported twice, once by brush hash and once by id.
                        // This lets it advance both a type-based and an id-based quest condition.
                        // A null or empty id skips the second call.
                        _quests.OnObjectDestroyed(element.GetBrushHash());
                        if (!string.IsNullOrEmpty(element.Id))
                        {
                            _quests.OnObjectDestroyed(element.Id);
                        }
                    }

                    break;

                case Map.Events.ExplorationChanged explorationChanged:
                {
                    // Each manager walks the whole delta before the next one starts. The tutorial
                    // therefore sees every changed cell before the NPCs, quests and dialogues see
                    // any of them.
                    explorationChanged.Delta.List.Do_iter(a => { _tutorial.OnCellStateChanged(a.Position, a.To); });
                    explorationChanged.Delta.List.Do_iter(a => { _npc.OnCellStateChanged(a.Position, a.To); });
                    explorationChanged.Delta.List.Do_iter(a => { _quests.OnCellStateChanged(a.Position, a.To); });
                    explorationChanged.Delta.List.Do_iter(a => { _dialogues.OnCellStateChanged(a.Position, a.To); });

                    break;
                }

                case Map.Events.ObjectStateChanged objectStateChanged:
                    // Only state changes that mark the object completed are reported; every other
                    // transition is ignored.
                    if (!objectStateChanged.Completed)
                    {
                        break;
                    }

                    _quests.OnObjectCompleted(objectStateChanged.MapObject.GetBrushHash());
                    if (!string.IsNullOrEmpty(objectStateChanged.MapObject.Id))
                    {
                        _quests.OnObjectCompleted(objectStateChanged.MapObject.Id);
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// Clears references only; the managers themselves are not disposed here.
        /// </summary>
        public override void Dispose()
        {
            _expeditionSession = null;
            _quests = null;
            _npc = null;
            _dialogues = null;
            _tutorial = null;
        }

        public void Init()
        {
        }
    }
}
