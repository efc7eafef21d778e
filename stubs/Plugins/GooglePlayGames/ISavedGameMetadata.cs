// Stands in for Google Play Games' ISavedGameMetadata (a saved game's metadata).
namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata
    {
    }
}
