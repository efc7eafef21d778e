// Stands in for Google Play Games' PlayGamesClientConfiguration and its Builder.
namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        private readonly bool enableSavedGames;

        private PlayGamesClientConfiguration(bool enableSavedGames)
        {
            this.enableSavedGames = enableSavedGames;
        }

        public class Builder
        {
            private bool enableSavedGames;

            public Builder EnableSavedGames()
            {
                this.enableSavedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration(this.enableSavedGames);
            }
        }
    }
}
