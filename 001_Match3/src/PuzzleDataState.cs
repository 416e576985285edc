/*
 * Maps one puzzlesData entry, written as a PuzzleData element, to XML attributes. It carries flags
 * for enabled, bundleActive, rarityDemotionSeen, firstHintShown and rarityDemotedInAdvance, a
 * float bundleChance, and integer bundleRarity and bundlesWon.
 */
using System.Xml.Serialization;

[XmlTypeAttribute("PuzzleData")]
public class PuzzleDataState
{
	public PuzzleDataState() { }

	[XmlAttributeAttribute("enabled")]
	public bool enabled { get; set; }

	[XmlAttributeAttribute("bundleChance")]
	public float bundleChance { get; set; }

	[XmlAttributeAttribute("bundleActive")]
	public bool bundleActive { get; set; }

	[XmlAttributeAttribute("bundleRarity")]
	public int bundleRarity { get; set; }

	[XmlAttributeAttribute("bundlesWon")]
	public int bundlesWon { get; set; }

	[XmlAttributeAttribute("rarityDemotionSeen")]
	public bool rarityDemotionSeen { get; set; }

	[XmlAttributeAttribute("firstHintShown")]
	public bool firstHintShown { get; set; }

	[XmlAttributeAttribute("rarityDemotedInAdvance")]
	public bool rarityDemotedInAdvance { get; set; }
}
