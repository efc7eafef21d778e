// Stands in for TwitterKit's TwitterSession (a signed-in Twitter user). Sign-in never succeeds here, so none is made.
namespace TwitterKit.Unity
{
    public class TwitterSession
    {
        private TwitterSession()
        {
        }
    }
}
