/*
 * Maps one abTestData entry to XML attributes: string id and group, plus enabled and finished
 * flags.
 */
using System.Xml.Serialization;

public class AbTestData
{
	public AbTestData()
	{
	}

	[XmlAttributeAttribute("id")]
	public string id { get; set; }

	[XmlAttributeAttribute("group")]
	public string group { get; set; }

	[XmlAttributeAttribute("enabled")]
	public bool enabled { get; set; }

	[XmlAttributeAttribute("finished")]
	public bool finished { get; set; }
}
