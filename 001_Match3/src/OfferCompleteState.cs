/// <summary>
/// Offer progress states: Available 0, Started 1, Finished 2.
/// </summary>
public enum OfferCompleteState
{
	Available = 0,
	Started = 1,
	Finished = 2,
}
