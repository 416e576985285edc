/*
 * Concrete grid element view that adds nothing to GridElementViewBase.
 */
namespace Expeditions.Map
{
	public class GridElementView : GridElementViewBase
	{
	}
}
