/*
 * Editor panel, hidden at start, that copies the analyzer's generated table to the system
 * clipboard as comma-separated rows.
 */
using System.Text;
using Weldavo.Core;
using UI;
using UnityEngine;

namespace Expeditions.EditorMenu.Analyzer
{
	public class EEAnalyzerToolbar : EEEditorElement
	{
		public SimpleListView View;

		public SimpleListView ColorsView;

		public global::Expeditions.Tools.Analyzer.ExportTable GeneratedTable;

		public override void Initialize(global::Expeditions.Tools.EEEditor editor)
		{
			base.Initialize(editor);
			((Component)this).gameObject.SetActive(value: false);
		}

		protected override void Awake()
		{
			base.Awake();
		}

		[UIAction]
		public void OnClickExport()
		{
			// Nothing happens until a table has been generated and assigned.
			if (GeneratedTable != null)
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.AppendLine("Item,Count,Resource,Drop,Mass");
				foreach (global::Expeditions.Tools.Analyzer.ExportTable.Element item in GeneratedTable.List)
				{
					// Each element gives one row: brush name, count, resource, resource count and
					// energy, in the header's column order, with no quoting of values.
					stringBuilder.AppendLine($"{((Object)item.Brush).name},{item.Count},{item.Resource},{item.ResourcesCount},{item.Energy}");
				}
				GUIUtility.systemCopyBuffer = stringBuilder.ToString();
				Debug.Log((object)$"[{System.DateTime.Now}] Export resources data");
			}
		}
	}
}
