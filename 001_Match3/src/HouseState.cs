/*
 * Maps one houses-list entry to XML attributes: unsigned index, charmedLevel and level, plus a
 * gameID string.
 */
using System.Xml.Serialization;

public class HouseState
{
	public HouseState()
	{
	}

	[XmlAttributeAttribute("index")]
	public uint index { get; set; }

	[XmlAttributeAttribute("charmedLevel")]
	public uint charmedLevel { get; set; }

	[XmlAttributeAttribute("level")]
	public uint level { get; set; }

	[XmlAttributeAttribute("gameID")]
	public string gameID { get; set; }
}
