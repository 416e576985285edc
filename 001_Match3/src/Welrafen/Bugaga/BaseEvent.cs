/*
 * Event classes that carry game, billing, consumable and offer data to the statistics dispatcher.
 * Every event holds a Type string that is fixed at construction, and the dispatcher switches on
 * it. The string constants on each class name the kinds of event that class stands for.
 */
namespace Welrafen.Bugaga
{
	public class BaseEvent
	{
		/// <summary>
		/// BGSEventDispatcher.DispatchEvent compares this against the class constants.
		/// </summary>
		public readonly string Type;

		protected BaseEvent(string type)
		{
			Type = type;
		}
	}

	public class BillingEvent : BaseEvent
	{
		public const string INITIATED = "BillingEvent.INITIATED";
		public const string FAILED = "BillingEvent.FAILED";
		public const string SUCCEED = "BillingEvent.SUCCEED";
		public const string PROCESS_COMPLETE = "BillingEvent.PROCESS_COMPLETE";

		/// <summary>
		/// LevelsStatsManager converts this to whole cents for its payments column.
		/// </summary>
		public float USDValue;
		public float Value;
		public string Currency;
		public string ProductID;
		public string OrderID;
		public long PurchaseTime;

		public BillingEvent(string type, float usd, float value, string currency, string product, string order,
			long time) : base(type)
		{
			USDValue = usd;
			Value = value;
			Currency = currency;
			ProductID = product;
			OrderID = order;
			PurchaseTime = time;
		}
	}

	public class ConsumableChangedEvent : BaseEvent
	{
		public const string CHANGED = "ConsumableChangeEvent.CHANGED";

		public string consumableType;
		public int    currentValue;
		public int    previousValue;
		public Match3.Match3ContextBase match3Context;
		public ConsumableChangedModel   model;

		/// <summary>
		/// Note the parameter order: the previous value comes before the current value, the reverse
		/// of the field order.
		/// </summary>
		public ConsumableChangedEvent(string consumableType, int previousValue, int currentValue, Match3.Match3ContextBase match3Context, ConsumableChangedModel model) : base(CHANGED)
		{
			this.consumableType = consumableType;
			this.currentValue   = currentValue;
			this.previousValue  = previousValue;
			this.model          = model;
			this.match3Context = match3Context;
		}

		/// <summary>
		/// Negative when the amount went down, e.g. 10 to 7 gives -3. LevelsStatsManager counts
		/// such drops as spending.
		/// </summary>
		public int Delta => currentValue - previousValue;
	}

	public class GameEvent : BaseEvent
	{
		public const string START_GAME = "GameEvent.START_GAME";
		public const string MATCH = "GameEvent.MATCH";
		public const string NO_MORE_TURNS = "GameEvent.NO_MORE_TURNS";
		public const string SWAP_FULLY_COMPLETED = "GameEvent.SWAP_FULLY_COMPLETED";
		public const string SWAP_STARTED = "GameEvent.SWAP_STARTED";
		public const string SHUFFLING_STARTED = "GameEvent.SHUFFLING_STARTED";

		public ILevelStructure game;
		public string          type;

		public GameEvent(string type, ILevelStructure game) : base(type)
		{
			this.game = game;
		}
	}

	public class GameFinishedEvent : BaseEvent
	{
		public const string WIN = "GameFinishedEvent.WIN";
		public const string LOOSE = "GameFinishedEvent.LOOSE";
		public const string UNLOCK = "GameFinishedEvent.UNLOCK";

		/// <summary>
		/// May be null. The dispatcher checks its Type with a null-conditional before writing level
		/// rows.
		/// </summary>
		public Match3.Match3ContextBase match3Context;
		public Match3GameResults results;

		public GameFinishedEvent(string type, Match3.Match3ContextBase match3Context, Match3GameResults results) : base(type)
		{
			this.match3Context = match3Context;
			this.results = results;
		}
	}

	public class OfferEvent : BaseActionEvent
	{
		public const string READY_TO_ACTIVATE = "READY_TO_ACTIVATE";
		public const string TIMEOUT = "TIMEOUT";
		public const string SKIPPED = "SKIPPED";
		public const string OFFER_FINISHED = "OFFER_FINISHED";
		public const string OFFER_INITED = "OFFER_INITED";

		/// <summary>
		/// Its type and price become the offer_id and payment columns in OfferStatsManager.
		/// </summary>
		public readonly OfferAnalyticsModel offerModel;
		public readonly long duration;

		/// <summary>
		/// Only the model and the action type are required; the defaults are level 0, an empty
		/// custom parameter and duration 0.
		/// </summary>
		public OfferEvent(OfferAnalyticsModel offerModel, string actionType, int level = 0, string customParam = "", long duration = 0) : base(actionType, level, customParam)
		{
			this.offerModel = offerModel;
			this.duration = duration;
		}
	}

	public class StartGameEvent : BaseEvent
	{
		public const string START = "StartGameEvent.START";
		public const string COULD_NOT_START = "StartGameEvent.COULD_NOT_START";

		public Match3.Match3ContextBase match3Context;

		public StartGameEvent(string type, Match3.Match3ContextBase match3Context) : base(type)
		{
			this.match3Context = match3Context;
		}
	}
	public class TOEvent : BaseActionEvent
	{
		public const string LEADERBOARD_GOT = "TOEvent.LEADERBOARD_GOT";

		public readonly LoadableContent.TournamentsGD.TournamentData Data;

		/// <summary>
		/// The custom parameter is always empty for tournament events.
		/// </summary>
		public TOEvent(string actionType, int level, LoadableContent.TournamentsGD.TournamentData data) : base(actionType, level, "")
		{
			this.Data = data;
		}
	}
}
