public class NotificationsState
{
    public bool Showed = false;
    public bool Enabled = false;

    public void SetShowed(bool showed)
    {
        Showed = showed;
    }
}
