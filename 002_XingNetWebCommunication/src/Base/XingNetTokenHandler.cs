using System;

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
        /// Always returns false and sets none of the token properties.
        /// </summary>
        public bool GetRequestToken(String CallbackURL)
        {
            return false;
        }

        /// <summary>
        /// Always returns false and leaves Access_Token and Access_Token_Secret unchanged.
        /// </summary>
        public bool GetAuthorizationToken(String CallbackURL)
        {
            return false;
        }
    }
}
