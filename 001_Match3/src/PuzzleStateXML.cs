/*
 * Puzzle element: name attribute plus a wrapped pieces list of integers.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlTypeAttribute("Puzzle")]
public class PuzzleStateXML
{
	public PuzzleStateXML() { }

	[XmlAttributeAttribute("name")]
	public string name { get; set; }

	[XmlArrayAttribute("pieces")]
	public List<int> pieces { get; set; }
}
