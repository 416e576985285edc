namespace Match3 
{
	/// <summary>
	/// ShowWowMessage_LogicProcess: похвала за взрыв бонуса, не держит поле
	/// </summary>
	public class ShowWowMessage_LogicProcess : LogicProcessBase 
	{
		readonly WowMessageType _type;

		public override bool IsBlockingProcess => false;

		public ShowWowMessage_LogicProcess(WowMessageType type)
		{
			_type = type;
			SetTimer(WowMessagesManager.GetDuration(type));
		}

		protected override VisualProcessBase CreateVisualProcess()
		{
			return new ShowWowMessage_VisualProcess(_type, ProcessTimer.Duration);
		}
	}
}
