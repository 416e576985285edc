/*
 * Inspector buttons that build a gizmo grid from the Data set in the inspector, or clear it.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace Expeditions.Map
{
	public class GridTest : MonoBehaviour
	{
		public GridData Data;
		public GizmosIsometricGrid View;

		[Button]
		public void Initialize()
		{
			View.Initialize(Data);
			View.GenerateMatrix();
		}

		[Button]
		public void Clear()
		{
			View.Clear();
		}
	}
}
