public class NotificationsState
{
    public bool Showed = false;

    public void SetShowed(bool showed)
    {
        Showed = showed;
    }
}
