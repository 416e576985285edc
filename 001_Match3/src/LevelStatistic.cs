/*
 * One levelStatistic entry as attributes: string id and integer looses.
 */
using System.Xml.Serialization;

public class LevelStatistic
{
	public LevelStatistic()
	{
	}

	[XmlAttributeAttribute("id")]
	public string id { get; set; }

	[XmlAttributeAttribute("looses")]
	public int looses { get; set; }
}
