// Stands in for Twitter Kit for Unity's error answer of a failed LogIn.
namespace TwitterKit.Unity
{
    public class ApiError
    {
        public ApiError(string message)
        {
            this.message = message;
        }

        public string message;
    }
}
