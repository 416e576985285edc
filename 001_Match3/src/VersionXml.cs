using System;
using System.Xml.Serialization;

// a version in the XML state: the element's text, "major.minor.build"
public class VersionXml
{
	public VersionXml()
	{
	}

	[XmlTextAttribute]
	public string value { get; set; }

	public static implicit operator VersionXml(Version version)
	{
		return version == null ? null : new VersionXml { value = version.ToString() };
	}

	public static implicit operator Version(VersionXml version)
	{
		return version == null || string.IsNullOrEmpty(version.value) ? null : new Version(version.value);
	}

	public override string ToString()
	{
		return value;
	}
}
