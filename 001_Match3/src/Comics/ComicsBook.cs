/*
 * Asset listing comic pages in the order that ComicsBookSession steps through them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Comics
{
	[CreateAssetMenu(menuName = "SYTAREX/Comics/Book", fileName = "[Comics] (0)")]
	public class ComicsBook : ScriptableObject
	{
		public List<ComicsPage> Pages = new List<ComicsPage>();
	}
}
