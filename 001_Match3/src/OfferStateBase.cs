/// <summary>
/// Holds the saved timing of an offer by id. ActivatedSec and FinishedSec stay 0 until set, and
/// IsActive is true only while the offer is started and not yet finished. The two derived classes
/// add no logic, but the unique-offer one carries extra fields.
/// </summary>
public abstract class OfferStateBase
    {
        public readonly string Id;

        public long ActivatedSec;

        public long FinishedSec;
        
        public long FinishedGameTimeSec;

        public OfferStateBase(string id)
        {
            Id = id;
        }

        public bool IsActive()
        {
            return IsStarted() && !IsFinished();
        }

        public bool IsStarted()
        {
            return ActivatedSec != 0;
        }

        public bool IsFinished()
        {
            return FinishedSec != 0;
        }
    }

    public class OfferPackDataState : OfferStateBase
    {
        public OfferPackDataState(string id) : base(id) {}
    }

    public class UniqueOfferDataState : OfferStateBase
    {
        public float From;

        public float Till;

        public bool Active = true;

        public float Duration = -1;
        
        public UniqueOfferDataState(string id) : base(id) {}
    }
