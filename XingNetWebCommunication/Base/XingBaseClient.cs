/*
 * Builds RestSharp clients aimed at the configured API address, each carrying an authenticator
 * made from the credentials in a XingNetTokenHandler. The one-argument overload signs requests for
 * a protected resource with the access token pair. The overload with a mode picks the
 * authenticator for one step of the OAuth 1.0 flow: a request token with a callback, a token
 * exchange using the verifier, protected data, or a user name and password login. Both overloads
 * return the client typed as object, so callers must cast it to RestClient.
 */
using RestSharp;
using RestSharp.Authenticators;

namespace XingNet.Web.Communication.Base
{
    public class XingBaseClient
    {

        /// <summary>
        /// The API's address: the setting XING_API_URL, else https://api.xing.com.
        /// </summary>
        static readonly string ApiUrl = System.Environment.GetEnvironmentVariable("XING_API_URL") ?? "https://api.xing.com";

        public enum RequestMode
        {
            RequestToken,
            AuthorizeToken,
            AccessToken,
            ProtectedData,
            UserLogin
        }

        /// <summary>
        /// Access_Token and Access_Token_Secret must already be set on the handler, because they
        /// are used to sign every request.
        /// </summary>
        public static object GetClient(XingNetTokenHandler _TokenHandler)
        {
            RestClient Client = new RestClient(ApiUrl);
            Client.Authenticator = OAuth1Authenticator.ForProtectedResource(_TokenHandler.ConsumerKey, _TokenHandler.ConsumerSecret, _TokenHandler.Access_Token, _TokenHandler.Access_Token_Secret);

            return Client;
        }


        public static object GetClient(XingNetTokenHandler _TokenHandler, string callbackUrl, RequestMode Mode)
        {
            RestClient Client = new RestClient(ApiUrl);

            // There is no default case, so a Mode value outside the enum returns a client with no
            // authenticator assigned here.
            switch (Mode)
            {
                case RequestMode.RequestToken:
                    Client.Authenticator = OAuth1Authenticator.ForRequestToken(
                        _TokenHandler.ConsumerKey, _TokenHandler.ConsumerSecret, callbackUrl);
                    break;

                case RequestMode.AuthorizeToken:
                    Client.Authenticator = OAuth1Authenticator.ForAccessToken(
                        _TokenHandler.ConsumerKey, _TokenHandler.ConsumerSecret,
                         _TokenHandler.Access_Token,
                         _TokenHandler.Access_Token_Secret,
                        _TokenHandler.Verifier);
                    break;
                case RequestMode.AccessToken:
                    Client.Authenticator = OAuth1Authenticator.ForAccessToken(
                        _TokenHandler.ConsumerKey, _TokenHandler.ConsumerSecret,
                         _TokenHandler.Access_Token,
                         _TokenHandler.Access_Token_Secret,
                         _TokenHandler.Verifier);
                    break;
                case RequestMode.ProtectedData:
                    Client.Authenticator = new HttpBasicAuthenticator(_TokenHandler.ConsumerKey, _TokenHandler.Access_Token);
                    Client.Authenticator = OAuth1Authenticator.ForProtectedResource(_TokenHandler.ConsumerKey, _TokenHandler.ConsumerSecret, _TokenHandler.Access_Token, _TokenHandler.Access_Token_Secret);
                    // Only protected-data clients have redirects turned on here, while clients for
                    // the other modes keep RestSharp's default.
                    Client.FollowRedirects = true;
                    break;

                case RequestMode.UserLogin:
                    Client.Authenticator = OAuth1Authenticator.ForClientAuthentication(
                        _TokenHandler.ConsumerKey, _TokenHandler.ConsumerSecret,
                        _TokenHandler.UserName, _TokenHandler.Password);
                    break;
            }
            return Client;
        }
    }
}
