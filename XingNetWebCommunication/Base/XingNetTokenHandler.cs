using RestSharp;
using System;
using System.Net;
using System.Web;

namespace XingNet.Web.Communication.Base
{
    // Usage of the Token object to gather all data needed to make
    public class XingNetTokenHandler
    {
        // Tokens available after registration at https://dev.xing.com/myapps/list
        public String ConsumerKey { get; private set; }
        public String ConsumerSecret { get; private set; }

        /// <summary>
        /// These are settable from outside, so callers may fill them in directly.
        /// </summary>
        public String Access_Token { get; set; }
        public String Access_Token_Secret { get; set; }
        public String UserID { get; set; }
        public String UserName { get; set; }
        public String Password { get; set; }
        public String Verifier { get; set; }

        public XingNetTokenHandler(String consumerKey, String consumerSecret)
        {
            // Only the key is required; a null or empty secret is stored as given.
            if (String.IsNullOrEmpty(consumerKey)) { throw new ArgumentNullException("consumerKey"); }

            ConsumerKey = consumerKey;
            ConsumerSecret = consumerSecret;
        }

        /// <summary>
        /// Asks for a request token; on success sets Access_Token and Access_Token_Secret to it and
        /// returns true, else returns false and sets nothing.
        /// </summary>
        public bool GetRequestToken(String CallbackURL)
        {
            return RequestTokens(CallbackURL, XingBaseClient.RequestMode.RequestToken, "v1/request_token");
        }

        /// <summary>
        /// Trades the request token and its Verifier for an access token; on success sets
        /// Access_Token, Access_Token_Secret and UserID and returns true, else returns false.
        /// </summary>
        public bool GetAuthorizationToken(String CallbackURL)
        {
            return RequestTokens(CallbackURL, XingBaseClient.RequestMode.AuthorizeToken, "/v1/access_token");
        }

        // POSTs to the resource signed in the given mode and reads the form-encoded tokens of an OK reply.
        private bool RequestTokens(String CallbackURL, XingBaseClient.RequestMode Mode, String Resource)
        {
            var client = (RestClient)XingBaseClient.GetClient(this, CallbackURL, Mode);
            var response = client.Execute(new RestRequest(Resource, Method.POST));
            if (response.StatusCode != HttpStatusCode.OK) { return false; }

            var qs = HttpUtility.ParseQueryString(response.Content);
            Access_Token = qs["oauth_token"];
            Access_Token_Secret = qs["oauth_token_secret"];
            UserID = qs["user_id"] ?? UserID;
            return true;
        }
    }
}
