/*
 * Maps one specialEventsData entry to XML attributes: eventID string, double promo, integer
 * startedTime and customTime, and a completed flag.
 */
using System.Xml.Serialization;

[XmlTypeAttribute("SpecialEventData")]
public class SpecialEventData
{
	public SpecialEventData()
	{
	}

	[XmlAttributeAttribute("eventID")]
	public string eventID { get; set; }

	[XmlAttributeAttribute("promo")]
	public double promo { get; set; }

	[XmlAttributeAttribute("startedTime")]
	public int startedTime { get; set; }

	[XmlAttributeAttribute("completed")]
	public bool completed { get; set; }

	[XmlAttributeAttribute("customTime")]
	public int customTime { get; set; }
}
