/*
 * Plain data holder: four integer seeds and ids plus a queue of string maps.
 */
using System.Collections.Generic;

namespace Welrafen.Bugaga
{
	public class BGSObject
	{
		public int bgs_seed;
		public int bgs_session_seed;
		public int bgs_session_id;
		public int bgs_action_id;
		public List<Dictionary<string, string>> queue;
	}
}
