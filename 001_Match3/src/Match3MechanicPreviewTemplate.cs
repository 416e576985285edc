/*
 * Game data template for a match-3 mechanic preview: name, icon, preview prefab name and
 * description lines read through a string array converter. Validation needs the three strings
 * non-empty and the description non-null, and checks no references.
 */
using Welrafen.Helpers.JSON;
using Welrafen.MCMU.GD;
using Newtonsoft.Json;
using UnityEngine;

public class Match3MechanicPreviewTemplate : GameDataTemplateBase
{
    public readonly string Name;
    public readonly string Icon;

    public readonly string PreviewPrefabName;

    [JsonConverter(typeof(StringArrayConverter))]
    public readonly string[] Description = new string[0];

    public Match3MechanicPreviewTemplate()
    {
    }

    public override void ValidateSelf()
    {
        ValidateStringNotEmpty(Name);
        ValidateStringNotEmpty(Icon);
        ValidateStringNotEmpty(PreviewPrefabName);
        ValidateNotNull(Description);
    }

    public override void ValidateReferences(GameData gameData)
    {
    }
}
