/*
 * Shows a pooled "wow" message effect for the given type and plays that type's sound. On enter, it
 * takes the centre of the grid as the main camera sees it and re-expresses that point in the
 * effects camera's world. The effect is placed there, scaled to the canvas and played for one
 * second. Update and exit do nothing, so the duration passed to the base class alone sets how long
 * this process lasts.
 */
using UnityEngine;

namespace Match3 
{
	/// <summary>
	/// ShowWowMessage_VisualProcess
	/// </summary>
	public class ShowWowMessage_VisualProcess : VisualProcessBase 
	{
		#region Members

		readonly WowMessageType       _type;
		
		#endregion
        
		#region Public methods

		public ShowWowMessage_VisualProcess(WowMessageType type, int duration) : base(duration)
		{
			_type      = type;
		}
		
		protected override void DoOnEnter()
		{
			string prefabName = WowMessagesManager.GetPrefabName(_type);
			GameObject go = M3Core.Instance.ResourceManager.GetInstanceFromCache(prefabName);

            // Both corner cells use the same depth of -7, so their average is the world midpoint
            // between the lowest and highest cells of the grid bounds.
            Vector3 minCellPos = Match3Utils.GridToWorld(M3Core.Instance.Grid.Bounds.MinX, M3Core.Instance.Grid.Bounds.MinY, -7f);
            Vector3 maxCellPos = Match3Utils.GridToWorld(M3Core.Instance.Grid.Bounds.MaxX, M3Core.Instance.Grid.Bounds.MaxY, -7f);
            Vector3 cellPos = (minCellPos + maxCellPos) / 2;

            Camera effectsCamera = M3Core.Instance._mainUi.effectsCamera;
            Vector3 screenPos = Camera.main.WorldToScreenPoint(cellPos);
            // The effects camera places the screen point 10 units in front of itself, so the depth
            // the main camera produced is discarded.
            screenPos.z = 10f;
            cellPos = effectsCamera.ScreenToWorldPoint(screenPos);


            // The effect is put under the effects camera's parent, so the position set below is in
            // the effects camera's space.
            go.transform.parent = effectsCamera.transform.parent;
            go.transform.localScale = Vector3.one * M3Core.Instance._mainUi.CanvasScale;
            go.transform.position   = cellPos;
            
            go.GetComponent<ReusableFxTimed>().Play(1f);
            M3Core.Instance.GameSounds.PlaySound(WowMessagesManager.GetAudio(_type));
        }
		
		public override void OnUpdate()
		{
			
		}
		
		public override void OnExit()
		{
		}
		
		#endregion
	}
}
