using Match3;

/// <summary> Грядка в клетке уровня: вид (по нему цвет) и сколько раз её ещё поливать </summary>
public class FlowerbedObjectData
{
	public int type;
	public int level;

	public ChipColor Color => Common.GetFlowerbedColor(type);
}
