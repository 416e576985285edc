/*
 * Plain data for one reward element: icon, text, reward type and reward id.
 */
using Welrafen.MCMU.GD;

namespace UI.Tournaments.RewardUI
{
	public class TORewardElementModel
	{
		public string Icon;
		public string Text;
		public RewardType RewardType;
		public string RewardId;
	}
}
