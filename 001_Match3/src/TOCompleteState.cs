/// <summary>
/// Three states, Available, Started and Finished, with underlying values 0 to 2.
/// </summary>
public enum TOCompleteState
{
    Available,
    Started,
    Finished
}
