/*
 * Model for the warning window holding a count and a tournament config; the constructor leaves
 * IconId null.
 */
using Offers;

namespace UI.Tournaments.WarningUI
{
	public class TournamentWarningUIModel
	{
		public int Count;
		public string IconId;
		public TournamentConfig TOConfig;

		public TournamentWarningUIModel(int count, TournamentConfig TOConfig)
		{
			Count = count;
			this.TOConfig = TOConfig;
		}
	}
}
