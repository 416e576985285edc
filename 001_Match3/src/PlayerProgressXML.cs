/*
 * Describes the saved player state as one XML document with root element State and converts it to
 * and from text. Scalar properties become child elements, while each List property becomes a
 * wrapper element holding one element per item, named after the item type. Serialize writes
 * indented XML with two extra namespace prefixes, and Deserialize reads such text back.
 * SavePlayerProgress serializes, passes the result through EncryptHelper.Encrypt and writes it to
 * disk. The object is plain mutable data with no checks, so callers fill and read the properties
 * directly.
 */
using System.Collections.Generic;
using System.IO;
using System;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using Utils;

/// <summary>
/// Deserialize builds its serializer from the type alone, so the root's name State and its
/// namespace come only from this attribute; Serialize passes the same namespace string explicitly
/// as well.
/// </summary>
[XmlRootAttribute("State", Namespace = "welrafen.mcm.core.model.*")]
public class PlayerProgressXML
{
	public PlayerProgressXML()
	{
	}

	[XmlElementAttribute("userID")]
	public int userID { get; set; }

	[XmlElementAttribute("initVersion")]
	public VersionXml initVersion { get; set; }

	[XmlElementAttribute("currentVersion")]
	public VersionXml currentVersion { get; set; }

	[XmlElementAttribute("abtest")]
	public uint abtest { get; set; }

	[XmlArrayAttribute("abTestData")]
	public List<AbTestData> abTestData { get; set; }

	[XmlElementAttribute("regDate")]
	public uint regDate { get; set; }

	[XmlArrayAttribute("oranges")]
	public List<OrangeState> oranges { get; set; }

	[XmlElementAttribute("realSpent")]
	public uint realSpent { get; set; }

	[XmlElementAttribute("realSpentLast")]
	public uint realSpentLast { get; set; }

    [XmlElementAttribute("realSpentTimes")]
    public uint realSpentTimes { get; set; }

    [XmlElementAttribute("realSpentDate")]
    public uint realSpentDate { get; set; }

    [XmlElementAttribute("nextLevel")]
	public uint nextLevel { get; set; }

	[XmlElementAttribute("streakSaga")]
	public int streakSaga { get; set; }

	[XmlElementAttribute("streakGlobal")]
	public int streakGlobal { get; set; }

	[XmlElementAttribute("lastNotWinGameFullId")]
	public string lastNotWinGameFullId { get; set; }

	[XmlElementAttribute("lastNotWinGameGroupId")]
	public string lastNotWinGameGroupId { get; set; }

	[XmlElementAttribute("lastNotWinLevelId")]
	public int lastNotWinLevelId { get; set; }

	[XmlElementAttribute("tutorialPassed")]
	public bool tutorialPassed { get; set; }

	[XmlElementAttribute("tutorialTownLeft")]
	public uint tutorialTownLeft { get; set; }

	[XmlElementAttribute("tutorialBriefPassed")]
	public bool tutorialBriefPassed { get; set; }

	[XmlElementAttribute("tutorialBriefLeft")]
	public uint tutorialBriefLeft { get; set; }

	[XmlElementAttribute("tutorialPuzzlesPassed")]
	public bool tutorialPuzzlesPassed { get; set; }

	[XmlArrayAttribute("houses")]
	public List<HouseState> houses { get; set; }

	[XmlArrayAttribute("levelStatistic")]
	public List<LevelStatistic> levelStatistic { get; set; }

	/// <summary>
	/// Items of this list are written as House elements, whatever name the item type itself
	/// declares.
	/// </summary>
	[XmlArrayAttribute("settings")]
	[XmlArrayItemAttribute("House")]
	public List<SettingsState> settings { get; set; }

	[XmlArrayAttribute("boosters")]
	public List<BoosterState> boosters { get; set; }

	[XmlElementAttribute("infiniteEnergyTime")]
	public int infiniteEnergyTime { get; set; }

	[XmlElementAttribute("infiniteEnergyTimeInGame")]
	public int infiniteEnergyTimeInGame { get; set; }

	[XmlElementAttribute("liveUpdatedTime")]
	public uint liveUpdatedTime { get; set; }

	[XmlArrayAttribute("offersData")]
	public List<OfferDataState> offersData { get; set; }

	[XmlElementAttribute("localNotificationsInstalled")]
	public bool localNotificationsInstalled { get; set; }

	[XmlElementAttribute("askRateTime")]
	public int askRateTime { get; set; }

	[XmlElementAttribute("syncIndex")]
	public uint syncIndex { get; set; }

	[XmlElementAttribute("nextDailyGiftDay")]
	public uint nextDailyGiftDay { get; set; }

    [XmlElementAttribute("dailyGiftIndex")]
    public uint dailyGiftIndex { get; set; }

    [XmlElementAttribute("lastAssignedSagaLoopLevelID")]
	public uint lastAssignedSagaLoopLevelID { get; set; }

	[XmlElementAttribute("sagaLoopsFinished")]
	public uint sagaLoopsFinished { get; set; }

	[XmlElementAttribute("disenchantedHousesCount")]
	public uint disenchantedHousesCount { get; set; }

	[XmlElementAttribute("googleGameService")]
	public bool googleGameService { get; set; }

	[XmlArrayAttribute("specialEventsData")]
	public List<SpecialEventData> specialEventsData { get; set; }

	[XmlElementAttribute("livesGrabbedIWatchTimestamp")]
	public uint livesGrabbedIWatchTimestamp { get; set; }

	[XmlElementAttribute("timeLapse")]
	public int timeLapse { get; set; }

	[XmlElementAttribute("timeInGame")]
	public uint timeInGame { get; set; }

	[XmlElementAttribute("lastVisitActionDate")]
	public double lastVisitActionDate { get; set; }

	[XmlElementAttribute("discountBlockage")]
	public double discountBlockage { get; set; }

	[XmlElementAttribute("lastSessions")]
	public string lastSessions { get; set; }

	[XmlElementAttribute("difficultyPoint")]
	public int difficultyPoint { get; set; }

	[XmlElementAttribute("lastStoryLevelFailCount")]
	public int lastStoryLevelFailCount { get; set; }

	[XmlElementAttribute("inactivityBoostUsedCount")]
	public int inactivityBoostUsedCount { get; set; }

	[XmlElementAttribute("storyLevelMovesAdjustment")]
	public int storyLevelMovesAdjustment { get; set; }

	[XmlElementAttribute("league")]
	public int league { get; set; }

	[XmlElementAttribute("neighborhoodID")]
	public double neighborhoodID { get; set; }

	[XmlElementAttribute("neighborhoodJoinRequest")]
	public double neighborhoodJoinRequest { get; set; }

	[XmlArrayAttribute("puzzles")]
	public List<PuzzleStateXML> puzzles { get; set; }

	[XmlArrayAttribute("puzzlesData")]
	public List<PuzzleDataState> puzzlesData { get; set; }

	[XmlElementAttribute("puzzlesLastChanceShow")]
	public bool puzzlesLastChanceShow { get; set; }

	/// <summary>
	/// Builds the XML text in memory; the two prefixes added here are declared on the output for
	/// their namespace URIs, and the serializer's default namespace matches the one on the XmlRoot
	/// attribute.
	/// </summary>
	public string Serialize()
	{
		XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
		namespaces.Add("fx", "http://ns.adobe.com/mxml/2009");
		namespaces.Add("b", "welrafen.mxml.b.*");

		XmlSerializer serializer = new XmlSerializer(typeof(PlayerProgressXML), "welrafen.mcm.core.model.*");
		string serialized = string.Empty;
		using (StringWriter textWriter = new StringWriter())
		{
			// Indent puts one element per line with nesting shown by indentation; Deserialize does
			// not depend on this layout.
			XmlWriterSettings settings = new XmlWriterSettings();
			settings.Indent = true;

			XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings);
			// The text is read from textWriter inside try, and the XmlWriter is disposed in
			// finally so it is released even when serialization throws.
			try
			{
				serializer.Serialize(xmlWriter, this, namespaces);
				serialized = textWriter.ToString();
			}
			finally
			{
				if (xmlWriter != null)
				{
					((IDisposable)xmlWriter).Dispose();
				}
			}
		}

		return serialized;
	}

	/// <summary>
	/// Parses text of the shape Serialize produces; XmlSerializer throws InvalidOperationException
	/// when the text is malformed or does not match the type, and this method does not catch it.
	/// </summary>
	public static PlayerProgressXML Deserialize(string text)
	{
		XmlSerializer serializer = new XmlSerializer(typeof(PlayerProgressXML));
		using (TextReader reader = new StringReader(text))
		{
			var obj = (PlayerProgressXML)serializer.Deserialize(reader);
			return obj;
		}
	}

	/// <summary>
	/// Writes the encrypted XML to a file named PlayerProgress under Unity's persistent data
	/// folder, replacing any earlier file. Serialization and encryption finish before the file is
	/// opened, so a failure in either leaves the old file as it was.
	/// </summary>
	public void SavePlayerProgress()
	{
		string nextPlayersProgressPath = Path.Combine(Application.persistentDataPath, "PlayerProgress");
		string nextXmlString = this.Serialize();
		string encryptedString = EncryptHelper.Encrypt(nextXmlString);
		File.WriteAllText(nextPlayersProgressPath, encryptedString);
	}
}
