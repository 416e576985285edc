/// <summary>
/// Ошибка запроса к серверу: нет соединения, ошибка HTTP или отказ проверки покупки.
/// </summary>
public class ServerErrorResponce
{
    public const int NoConnection = 0;
    public const int HttpError = 1;
    public const int VerificationError = 2;
    public const int SubscriptionExpired = 3;

    public readonly int Status;
    public readonly string Error;

    public ServerErrorResponce(int status, string error)
    {
        Status = status;
        Error = error;
    }

    public override string ToString()
    {
        return Status + ": " + Error;
    }
}
