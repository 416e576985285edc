/*
 * One oranges entry, written as an Orange element: a type string and unsigned value.
 */
using System.Xml.Serialization;

[XmlTypeAttribute("Orange")]
public class OrangeState
{
	public OrangeState()
	{
	}

	[XmlAttributeAttribute("type")]
	public string type { get; set; }

	[XmlAttributeAttribute("value")]
	public uint value { get; set; }
}
