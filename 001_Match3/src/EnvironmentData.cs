/// <summary>
/// Serializable device description, with each detail held as a plain string.
/// </summary>
[System.Serializable]
public struct EnvironmentData
{
    public string os;
    public string model;
    public string size;
    public string totalMem;
}
