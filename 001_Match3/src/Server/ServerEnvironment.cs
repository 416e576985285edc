namespace Server
{
    public enum ServerEnvironment
    {
        Production,
        Staging
    }
}
