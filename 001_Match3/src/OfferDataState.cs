/*
 * Maps one offersData entry, written as an OfferData element, to attributes: string id and
 * customDataStr, and integer activatedSec, finishedSec and durationSec.
 */
using System.Xml.Serialization;

[XmlTypeAttribute("OfferData")]
public class OfferDataState
{
	public OfferDataState()
	{
	}

	[XmlAttributeAttribute("id")]
	public string id { get; set; }

	[XmlAttributeAttribute("activatedSec")]
	public int activatedSec { get; set; }

	[XmlAttributeAttribute("finishedSec")]
	public int finishedSec { get; set; }

	[XmlAttributeAttribute("customDataStr")]
	public string customDataStr { get; set; }

	[XmlAttributeAttribute("durationSec")]
	public int durationSec { get; set; }
}
