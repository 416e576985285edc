using Welrafen.MCMU.GD;

namespace Match3
{
	// цель, которой нужно набрать заданное количество: считает вниз до нуля
	public abstract class LevelTaskProgress_RequireAmountBase : LevelTaskProgressBase
	{
		public int RequiredAmount { get; private set; }

		protected LevelTaskProgress_RequireAmountBase(GameData gameData, ILevelTaskData taskData) : base(gameData, taskData)
		{
		}

		protected void SetRequiredAmount(int amount)
		{
			RequiredAmount = amount;
		}

		public override string GetTaskProgressTextOnDefeat()
		{
			return "LeftToCollectLevelTask" + Amount;
		}
	}
}
