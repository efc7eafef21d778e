// Stands in for the Rennoto ID SDK's settings (Jackpot.Social.RennotoId): the endpoint, client id and URL scheme.
namespace Jackpot.Social.RennotoId
{
    public static class Config
    {
        private static string endpointUrl;
        private static string clientId;
        private static string urlScheme;

        public static void Set(string endpointUrl, string clientId, string urlScheme)
        {
            Config.endpointUrl = endpointUrl;
            Config.clientId = clientId;
            Config.urlScheme = urlScheme;
        }
    }
}
