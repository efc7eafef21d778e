// Stands in for Twitter Kit for Unity's session: the user id and the OAuth token of a signed-in user.
namespace TwitterKit.Unity
{
    public class TwitterSession
    {
        public long id;

        public TwitterAuthToken authToken;
    }
}
