/*
 * Base for editor tools; EEEditor sets Editor, calls Initialize, runs UpdateTool each frame, and
 * calls OnDeselectTool when switching.
 */
using Expeditions.Palette;

namespace Expeditions.Tools
{
	public abstract class EEToolBase
	{
		public EEEditor Editor;

		public virtual void Initialize()
		{
			
		}

		public virtual void UpdateTool()
		{
			
		}

		public virtual void OnDeselectTool()
		{
			
		}
	}
}
