/*
 * Unity test component for the PlayerProgressXML round trip. Start reads a sample state.mxml from
 * streaming assets, logs it, deserializes it and writes the reserialized XML to test_xml_2.xml in
 * the persistent data folder. Start1 builds a sample state in code, writes and logs its XML, reads
 * it back, and logs selected fields before and after changing two of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Utils;

public class XmlTester : MonoBehaviour
{
	public XmlTester()
	{
	}

	/// <summary>
	/// Unity calls Start once before the component's first frame update; a missing file makes
	/// File.ReadAllText throw and the rest of the method is skipped.
	/// </summary>
	void Start()
	{
		var path = Path.Combine(Application.streamingAssetsPath, "state.mxml");
		var xmlAsString = File.ReadAllText(path);
		Debug.Log(xmlAsString);
		var playerProgress = PlayerProgressXML.Deserialize(xmlAsString);
		string serialized = playerProgress.Serialize();
		File.WriteAllText(Application.persistentDataPath + "/test_xml_2.xml", serialized);
	}

    void Start1()
	{
		var playerProgress = new PlayerProgressXML
		{
			userID = 999,
			initVersion = new Version(27, 0, 0),
			currentVersion = new Version(27, 0, 1),
			abtest = 92,
			abTestData = new List<AbTestData>
		{
			new AbTestData { id = "hard_badge", group = "hide", enabled = true, finished = false },
			new AbTestData { id = "pre_defeat_recommend_trick", group = "false", enabled = false, finished = false },
			new AbTestData { id = "pre_defeat_free_trick", group = "true", enabled = true, finished = false },
			new AbTestData { id = "increased_category_so", group = "usual", enabled = false, finished = false },
		},
			regDate = 1517326057,
			oranges = new List<OrangeState>
		{
			new OrangeState { type = Constants.Items.Ruby, value = 0 },
			new OrangeState { type = "payLive", value = 0 },
			new OrangeState { type = "hummer", value = 0 },
			new OrangeState { type = "purge", value = 0 },
			new OrangeState { type = "color", value = 0 },
			new OrangeState { type = "bomb", value = 0 },
			new OrangeState { type = "blast", value = 0 },
			new OrangeState { type = "star", value = 0 },
			new OrangeState { type = "lightning", value = 0 }
		},
			houses = new List<HouseState>
		{
			new HouseState
			{
				index = 1,
				charmedLevel = 0,
				level = 3,
				gameID = "saga:3"
			}
		},
		};

		string serialized = playerProgress.Serialize();
		File.WriteAllText(Application.persistentDataPath + "/test_xml.xml", serialized);
		Debug.Log(serialized);

		// The second Log shows group pandas for entry 3 and oranges[8].value raised from 0 to 1,
		// since only the deserialized copy is changed.
		var deserialized = PlayerProgressXML.Deserialize(serialized);
		Log(deserialized);
		deserialized.abTestData[3].group = "pandas";
		deserialized.oranges[8].value++;
		Log(deserialized);
	}

	/// <summary>
	/// Indexes abTestData[3] and oranges[8] directly, so it needs at least four and nine entries;
	/// Start1 supplies exactly four and nine.
	/// </summary>
	private void Log(PlayerProgressXML obj)
	{
		Debug.LogWarning(
		"deserialized.userID: " + obj.userID + Environment.NewLine +
		"deserialized.currentVersion: " + obj.currentVersion + Environment.NewLine +
		"deserialized.initVersion: " + obj.initVersion + Environment.NewLine +
		"deserialized.abtest: " + obj.abtest + Environment.NewLine +
		"deserialized.abTestData: " + obj.abTestData.Count + " : " + obj.abTestData[0].id + ">" + obj.abTestData[3].group + Environment.NewLine +
		"deserialized.regDate: " + obj.regDate + Environment.NewLine +
		"deserialized.oranges: " + obj.oranges.Count + " : " + obj.oranges[8].type + " > " + obj.oranges[8].value + Environment.NewLine
		);
	}
}
