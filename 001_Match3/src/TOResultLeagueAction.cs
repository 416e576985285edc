/// <summary>
/// League outcome actions, NONE to TOP3, numbered 0 to 3.
/// </summary>
public enum TOResultLeagueAction
{
	NONE = 0,
	DEMOTE = 1,
	PROMOTE = 2,
	TOP3 = 3,
}
