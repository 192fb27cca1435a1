/*
 * Signs a browser in through a three-legged OAuth 1.0 exchange with a remote users API and shows
 * the signed-in user's profile. Login gets a request token, keeps its secret in a cookie and
 * redirects to the authorize page. LoginCallBack trades the returned token and verifier for an
 * access token, stores it in a persistent "localhost" cookie and sends the browser to Index. Index
 * and About rebuild the token handler from that cookie on each request, fetch the profile and
 * render it. Token secrets in cookies pass through ProtectSecret and UnprotectSecret, so both must
 * run under the same machine key.
 */
namespace MvcXingAPI.Controllers
{
    using RestSharp;
    using System;
    using System.Text;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Security;
    using XingNet.Web.Communication.Base;
    using XingNet.Web.Communication.Requests;
    using XingNet.Web.Model.v1_Users;
    using HttpCookie = System.Web.HttpCookie;

    public class HomeController : Controller
    {
        /// <summary> This request's tokens, from its browser's cookies: each request holds its own
        /// </summary>
        public XingNetTokenHandler _TokenHandler;
        /// <summary> The consumer key of the consumer / Client
        /// </summary>
        private static string ConsumerKey = "YOUR_CONSUMER_KEY";

        /// <summary> The consumer secret of the consumer / Client
        /// </summary>
        private static string ConsumerSecret = "YOUR_CONSUMER_SECRET";

        /// <summary> The callback url for the consumer / clients callback url </summary>
        private Uri CallbackUrl;
        /// <summary>
        /// Renders the first profile the API returns for whoever the tokens belong to; an empty
        /// profile list makes the indexer throw.
        /// </summary>
        public ActionResult Index()
        {
            if (_TokenHandler == null)
            {
                _TokenHandler = new XingNetTokenHandler(ConsumerKey, ConsumerSecret);

                _TokenHandler.Access_Token = "YOUR_ACCESS_TOKEN";
                _TokenHandler.Access_Token_Secret = "YOUR_ACCESS_TOKEN_SECRET";
            }
            // Values from the cookie that LoginCallBack wrote replace the ones set above; without
            // that cookie, the handler keeps those values.
            if (Request.Cookies["localhost"] != null)
            {
                HttpCookie cookie = Request.Cookies["localhost"];
                _TokenHandler.Access_Token = cookie.Values["oauth_token"];
                // The secret is stored sealed, so it is unsealed before it is used to sign
                // requests.
                _TokenHandler.Access_Token_Secret = UnprotectSecret(cookie.Values["oauth_token_secret"]);
                _TokenHandler.Verifier = cookie.Values["verifier"];
            }

            var v1UsersRequest = new v1_Users_Request(_TokenHandler);
            UserProfile user = v1UsersRequest.GetProfileForLoggedInUser().UserProfiles[0];
            return View(user);
        }

        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }

        /// <summary>
        /// Starts the OAuth handshake; the browser comes back through LoginCallBack, which needs
        /// the cookie written here.
        /// </summary>
        public ActionResult Login()
        {
            _TokenHandler = new XingNetTokenHandler(ConsumerKey, ConsumerSecret);
            // Built from the scheme and authority (host plus port) of this request, so the
            // callback returns to the same site the user is on.
            CallbackUrl = new Uri(Request.Url.Scheme + "://" + Request.Url.Authority + "/Home/LoginCallBack");
            var client = (RestClient)XingBaseClient.GetClient(_TokenHandler,
                CallbackUrl.ToString(), XingBaseClient.RequestMode.RequestToken);

            var request = new RestRequest("v1/request_token", Method.POST);
            dynamic response = client.Execute(request);
            // The token endpoint answers in form encoding, so the key/value pairs are read as a
            // query string.
            var qs = HttpUtility.ParseQueryString(response.Content);
            _TokenHandler.Access_Token = qs["oauth_token"];
            _TokenHandler.Access_Token_Secret = qs["oauth_token_secret"];

            // LoginCallBack signs with the request token's secret; the browser keeps it until then.
            HttpCookie loginCookie = new HttpCookie("LoginRequest");
            loginCookie.HttpOnly = true;
            loginCookie.Secure = Request.IsSecureConnection;
            // Only the secret goes in the cookie; the token itself comes back in the callback's
            // query string.
            loginCookie.Values["oauth_token_secret"] = ProtectSecret(_TokenHandler.Access_Token_Secret);
            Response.Cookies.Add(loginCookie);

            request = new RestRequest("/v1/authorize");
            request.AddParameter("oauth_token", _TokenHandler.Access_Token);

            // The authorize URL is built by the client so that it uses the same base address as
            // the token calls.
            var requestUri = client.BuildUri(request).ToString();
            Response.Redirect(requestUri);
            // The redirect is already written to Response, so the action returns no result of its
            // own.
            return null;
        }

        // GET: Home/LoginCallBack

        public ActionResult LoginCallBack()
        {
            _TokenHandler = new XingNetTokenHandler(ConsumerKey, ConsumerSecret);
            // Needs the LoginRequest cookie from Login in this browser; without it, Values is read
            // from a null cookie.
            _TokenHandler.Access_Token_Secret = UnprotectSecret(Request.Cookies["LoginRequest"].Values["oauth_token_secret"]);
            _TokenHandler.Access_Token = Request["oauth_token"];
            _TokenHandler.Verifier = Request["oauth_verifier"];

            var request = new RestRequest("/v1/access_token", Method.POST);
            request.AddParameter("oauth_token", _TokenHandler.Access_Token);
            request.AddParameter("oauth_verifier", _TokenHandler.Verifier);
            // The callback passed here is the current URL without its query string, since
            // GetLeftPart keeps only scheme, authority and path.
            var client = (RestClient)XingBaseClient.GetClient(_TokenHandler, Request.Url.GetLeftPart(UriPartial.Path), XingBaseClient.RequestMode.AccessToken);
            dynamic response = client.Execute(request);
            var qs = HttpUtility.ParseQueryString(response.Content);
            _TokenHandler.Access_Token = qs["oauth_token"];
            _TokenHandler.Access_Token_Secret = qs["oauth_token_secret"];
            _TokenHandler.UserID = qs["User_ID"];

            HttpCookie myCookie = new HttpCookie("localhost");
            myCookie.Domain = Request.Url.Host;
            // An expiry makes the cookie persistent, so the sign-in outlives the browser session
            // for two years.
            myCookie.Expires = DateTime.Now.AddYears(2);
            myCookie.HttpOnly = true;
            myCookie.Secure = Request.IsSecureConnection;
            myCookie.Values["oauth_token"] = _TokenHandler.Access_Token;
            // The access secret is sealed the same way as the request secret in Login; Index and
            // About unseal it.
            myCookie.Values["oauth_token_secret"] = ProtectSecret(_TokenHandler.Access_Token_Secret);
            myCookie.Values["verifier"] = _TokenHandler.Verifier;
            Response.Cookies.Add(myCookie);
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Reads the tokens and profile the same way Index does and hands that profile to its own
        /// view.
        /// </summary>
        public ActionResult About()
        {
            if (_TokenHandler == null)
            {
                _TokenHandler = new XingNetTokenHandler(ConsumerKey, ConsumerSecret);

                _TokenHandler.Access_Token = "YOUR_ACCESS_TOKEN";
                _TokenHandler.Access_Token_Secret = "YOUR_ACCESS_TOKEN_SECRET";
            }
            if (Request.Cookies["localhost"] != null)
            {
                HttpCookie cookie = Request.Cookies["localhost"];
                _TokenHandler.Access_Token = cookie.Values["oauth_token"];
                _TokenHandler.Access_Token_Secret = UnprotectSecret(cookie.Values["oauth_token_secret"]);
                _TokenHandler.Verifier = cookie.Values["verifier"];
            }

            var v1UsersRequest = new v1_Users_Request(_TokenHandler);
            UserProfile user = v1UsersRequest.GetProfileForLoggedInUser().UserProfiles[0];
            return View(user);
        }

        /// <summary> A token secret as its cookie keeps it: sealed with the machine key, never in clear
        /// </summary>
        private static string ProtectSecret(string secret)
        {
            return HttpServerUtility.UrlTokenEncode(MachineKey.Protect(Encoding.UTF8.GetBytes(secret)));
        }

        private static string UnprotectSecret(string cookieValue)
        {
            // Reverses ProtectSecret: decode the URL-safe text, unseal with the machine key, read
            // the bytes as UTF-8. Sealed data that was altered or came from another key makes
            // MachineKey.Unprotect throw.
            return Encoding.UTF8.GetString(MachineKey.Unprotect(HttpServerUtility.UrlTokenDecode(cookieValue)));
        }
    }
}
