/*
 * Serializable per-player tournament state that holds the tournament entries returned by GetList
 * and records which tournament types have already shown their initial dialogue.
 * ShowedInitialDialogs may be null after loading, so IsInitialDialogShowed treats null as empty
 * and SetInitialDialogShowed creates the list. Migrate carries the obsolete single flag over as
 * the Bonus type's entry.
 */
using System;
using System.Collections.Generic;
using LoadableContent.Core;

namespace LoadableContent.Tournament
{
    [Serializable]
    public class TournamentsState : LCState<TOStateData>
    {
        public List<TournamentType> ShowedInitialDialogs;

        [Obsolete]
        public bool InitialDialogueState;
        
        public readonly List<TOStateData> Tournaments;

        public TournamentsState()
        {
            Tournaments = new List<TOStateData>();
        }

        // шукати в списку ShowedInitialDialogs вказаний TournamentType type
        public bool IsInitialDialogShowed(TournamentType type) => ShowedInitialDialogs != null && ShowedInitialDialogs.Contains(type);

        /// <summary>
        /// Adding stores a type at most once; removing deletes every copy of it.
        /// </summary>
        public void SetInitialDialogShowed(TournamentType type, bool isShowed)
        {
            ShowedInitialDialogs ??= new List<TournamentType>();

            if (!isShowed)
            {
                ShowedInitialDialogs.RemoveAll(a => a == type);
                return;
            }

            if (!ShowedInitialDialogs.Contains(type))
            {
                ShowedInitialDialogs.Add(type);
            }
        }

        public void Migrate()
        {
            if (InitialDialogueState)
                SetInitialDialogShowed(TournamentType.Bonus, true);
        }

        public override List<TOStateData> GetList()
        {
            return Tournaments;
        }
    }
}
