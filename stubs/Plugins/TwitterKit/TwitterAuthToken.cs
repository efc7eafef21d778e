// Stands in for Twitter Kit for Unity's OAuth token (token and secret) of a session.
namespace TwitterKit.Unity
{
    public class TwitterAuthToken
    {
        public string token;

        public string secret;
    }
}
