/*
 * Read-only description of one reward for display: id, type, name, icon, a localized count text
 * and an infinite flag. IconAtlas is the only field that can be changed after construction.
 */
using Welrafen.MCMU.GD;
using Utils.LocaleData;

public class RewardDescription
{
    public readonly string Id;
    public readonly RewardType Type;
    public readonly string Name;
    public readonly string Icon;
    public string IconAtlas;
    public readonly UILocalizedTextData Count;
    public readonly bool IsInfinite;

    public RewardDescription(string id, RewardType type, string name, string icon, UILocalizedTextData count, bool isInfinite)
    {
        Id = id;
        Type = type;
        Name = name;
        Icon = icon;
        Count = count;
        IsInfinite = isInfinite;
    }
}
