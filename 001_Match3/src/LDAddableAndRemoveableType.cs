/// <summary>
/// Things that can be added or removed: Cell is 0 and Goal is 1.
/// </summary>
public enum LDAddableAndRemoveableType
{
	Cell = 0,
	Goal = 1,
}
