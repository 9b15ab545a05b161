// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): the platform that UnityEngine.Social signs in with.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    /// <summary>
    /// There is one sign-in service, the local player behind UnityEngine.Social; activating it
    /// changes nothing.
    /// </summary>
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }
    }
}
