/*
 * Holds one A/B test entry read from game data, with its requirements read by a custom JSON
 * converter; ValidateSelf checks that the test and entry IDs are set, Active is 0 or 1 and Weight
 * is at least 1.
 */
using System.Collections.Generic;

using Welrafen.Helpers.JSON;

using Newtonsoft.Json;

namespace Welrafen.MCMU.GD
{
	public class ABTestTemplate : GameDataTemplateBase  
	{
		public readonly string TestID;
		public readonly string EntryChosenAfterFinish;
		public readonly string EntryID;
		public readonly int Active;
		public readonly int Weight;
		public readonly string Config;

		[JsonConverter(typeof(JsonCustomConverterOfferRequirements))]
		public List<IGDRequirement> Requirements = new List<IGDRequirement>();


		public override void ValidateSelf()
		{
			ValidateStringNotEmpty(TestID);
			ValidateStringNotEmpty(EntryID);

			ValidateIntInRange(Active, 0, 1);
			ValidateIntInRange(Weight, 1, int.MaxValue);
		}

		/// <summary>
		/// No links to other templates are checked for this entry.
		/// </summary>
		public override void ValidateReferences(GameData gameData) {}
	}
}
