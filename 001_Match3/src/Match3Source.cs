/// <summary>
/// Lowercase string identifiers, one per source value, kept as constants so every caller uses the
/// same spelling.
/// </summary>
public static class Match3Source
{
    public const string TOWN = "town";
    public const string REPLAY = "replay";
    public const string MY_LEVELS_LIST = "my_levels_list";
    public const string MY_LEVELS_EDITOR = "my_levels_editor";
    public const string OTHERS_LEVELS_LIST = "others_levels_list";
    public const string FB_POST = "fb_post";
}
