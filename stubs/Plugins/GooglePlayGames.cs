// Stand-in for the Google Play Games plug-in (GooglePlayGames): there is no Play Games account here.
// Activate and SignOut do nothing, and sign-in through Social.localUser signs in nobody (the engine
// stand-in's local user answers Authenticate with false), so the game falls back to
// SystemInfo.deviceUniqueIdentifier.
namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static readonly PlayGamesPlatform instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        private PlayGamesPlatform()
        {
        }

        public static PlayGamesPlatform Activate()
        {
            return instance;
        }

        public void SignOut()
        {
        }
    }
}
