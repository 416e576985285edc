/*
 * Maps one boosters-list entry, written as a Booster element, to attributes: a type string, added
 * and shown flags, and integers infiniteEnding and infiniteInGame.
 */
using System.Xml.Serialization;

[XmlTypeAttribute("Booster")]
public class BoosterState
{
	public BoosterState()
	{
	}

	[XmlAttributeAttribute("type")]
	public string type { get; set; }

	[XmlAttributeAttribute("added")]
	public bool added { get; set; }

	[XmlAttributeAttribute("shown")]
	public bool shown { get; set; }

	[XmlAttributeAttribute("infiniteEnding")]
	public int infiniteEnding { get; set; }

	[XmlAttributeAttribute("infiniteInGame")]
	public int infiniteInGame { get; set; }
}
