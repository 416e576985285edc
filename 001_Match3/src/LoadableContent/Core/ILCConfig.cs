namespace LoadableContent.Core
{
    // A content's config as the game data hands it over.
    public interface ILCConfig
    {
    }
}
