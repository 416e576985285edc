/*
 * Plain data holders for level objects: blankets, jars, task lists, teleports, undertiles and
 * walls, with text parsing for teleports and undertiles.
 */
using System;
using System.Collections.Generic;
using Weldavo.Core.Extensions;

namespace Match3 {
	using Debug = UnityEngine.Debug;
	using Vector2 = UnityEngine.Vector2;

	[System.Serializable]
	public class BlanketObjectData {
		public int type;
		public int count;

		public IPoint position;
		public Vector2 size;

		/// <summary>
		/// The type field is read as a ChipColor by a direct cast.
		/// </summary>
		public ChipColor Color => (ChipColor)type;
	}

	public class JarObjectData {
		public List<int> generatingTypes = new List<int>();
	}

	public class LevelTasksDataContainer {
		public readonly ILevelTaskData[] tasks;

		public IEnumerable<ILevelTaskData> GetSorted() {
			// The order comes from LevelTaskSorter.LessFunction applied to pairs of task types.
			return tasks.SortBy((taskData, levelTaskData) => {
				return LevelTaskSorter.LessFunction(taskData.Type, levelTaskData.Type);
			});
		}

		public LevelTasksDataContainer(ILevelTaskData[] tasks) {
			this.tasks = tasks;
		}
		public bool ContainsType(LevelTaskType type) {
			return tasks.Any(a => a.Type == type);
		}
	}

	public class TeleportObjectData {
		[NonSerialized]
		public int id;
		public Action<int> OnDestroy;

		public IPoint In;
		public IPoint Out;

		/// <summary>
		/// This runs from the finalizer as well as when called directly, and each run passes id to
		/// OnDestroy.
		/// </summary>
		~TeleportObjectData() {
			DoDestruct();
		}

		public void DoDestruct() {
			OnDestroy.CallSafe(id);
		}
		public override string ToString() {
			// The layout is inX:inY>outX:outY, the same one FromString reads.
			return string.Format("{0}:{1}>{2}:{3}", In.X, In.Y, Out.X, Out.Y);
		}
		/// <summary>
		/// Example: "1:2&gt;3:4" gives In (1,2) and Out (3,4). Null or empty text gives null. Text
		/// without '&gt;' or ':' throws when the missing piece is indexed.
		/// </summary>
		public static TeleportObjectData FromString(string str) {
			TeleportObjectData portalData = null;
			if (!string.IsNullOrEmpty(str)) {
				portalData = new TeleportObjectData();
				var vals2 = str.Split(new string[]{ ">" }, StringSplitOptions.None);
				var val21 = vals2[0].Split(new string[]{ ":" }, StringSplitOptions.None);
				var val22 = vals2[1].Split(new string[]{ ":" }, StringSplitOptions.None);
				portalData.In = new IPoint(int.Parse(val21[0]), int.Parse(val21[1]));
				portalData.Out = new IPoint(int.Parse(val22[0]), int.Parse(val22[1]));
			}
			return portalData;
		}
	}

	public class UndertileObjectData {
		public readonly int Type;
		public readonly int X;
		public readonly int Y;

		public readonly int Width;
		public readonly int Height;

		public UndertileObjectData(int x, int y, string text) {
			X = x;
			Y = y;
			// The text has the form type|width|height. Empty pieces are dropped, so fewer than
			// three values throws.
			var conf = text.Split(new[] {"|"}, StringSplitOptions.RemoveEmptyEntries);
			Type = CommonUtils.GetInt(conf[0]);
			Width = CommonUtils.GetInt(conf[1]);
			Height = CommonUtils.GetInt(conf[2]);
		}
	}

	public class WallObjectData {
		public const int INDESTRUCTIBLE_LEVEL = -1;
		public const int HORIZONTAL = 2;
		public const int VERTICAL = 4;

		public int level_vert;
		public int level_hor;

		/// <summary>
		/// Any non-zero level marks the wall, so INDESTRUCTIBLE_LEVEL (-1) counts as present.
		/// </summary>
		public bool IsVertical { get { return level_vert != 0; } }
		public bool IsHorizontal { get { return level_hor != 0; } }
	}
}
