public class AdsState
{
    public int ShownCount;
    public long LastShownSeconds;
}
