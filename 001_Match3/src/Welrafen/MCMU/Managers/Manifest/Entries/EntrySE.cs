/*
 * Special-event manifest entry whose skin path uses only the campaign id, with no type segment.
 */
using UnityEngine;

namespace Welrafen.MCMU.Managers.Manifest.Entries
{
	public class EntrySE : LoadableEntry
	{
		public override string GetSkinPath(string name)
		{
			return string.Format("skin://special_event/{0}/{1}/", this.CampaignId, name);
		}
	}
}
