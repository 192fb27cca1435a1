/*
 * Runs the library's OAuth sign-in and user requests against the API at XING_API_URL, and the
 * site's pages over HTTP at a fixed address. SignIn is the shared path: it gets a request token,
 * calls the authorize page itself without following its redirect, takes the verifier from the
 * Location query and trades it for an access token. Each test that needs a token signs in afresh.
 * The user-login test instead trades a name and password for a token, and the site test checks
 * that its sign-in stays with the client holding the cookie.
 */
using RestSharp;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using XingNet.Web.Communication.Base;
using XingNet.Web.Communication.Requests;
using Xunit;

namespace XingNet.Tests
{
    /// <summary>
    /// The library's calls and the site's pages, against the XING API stand-in and the site that ./run.sh test starts.
    /// </summary>
    public class SiteAndLibraryTests
    {
        static readonly string Api = Environment.GetEnvironmentVariable("XING_API_URL");
        const string Site = "http://127.0.0.1:8080";

        static XingNetTokenHandler SignIn()
        {
            var handler = new XingNetTokenHandler("test-key", "test-secret");
            // After this call Access_Token holds the request token, which the authorize page takes
            // as oauth_token.
            Assert.True(handler.GetRequestToken("http://127.0.0.1/callback"));

            var authorize = (HttpWebRequest)WebRequest.Create(Api + "/v1/authorize?oauth_token=" + handler.Access_Token);
            // Redirects stay off so the Location header, carrying oauth_verifier back to the
            // callback, can be read rather than followed.
            authorize.AllowAutoRedirect = false;
            using (var response = authorize.GetResponse())
            {
                handler.Verifier = HttpUtility.ParseQueryString(new Uri(response.Headers["Location"]).Query)["oauth_verifier"];
            }
            // The API accepts only the verifier it issued and then drops the request token, so
            // this exchange works once.
            Assert.True(handler.GetAuthorizationToken("http://127.0.0.1/callback"));
            return handler;
        }

        [Fact]
        public void SignInGivesTheMembersProfileAndIDCard()
        {
            Assert.Throws<ArgumentNullException>(() => new XingNetTokenHandler("", "test-secret"));
            var handler = SignIn();
            Assert.Equal("1001_anna", handler.UserID);

            var request = new v1_Users_Request(handler);
            Assert.Equal("Anna Berger", request.GetProfileForLoggedInUser().UserProfiles[0].DisplayName);
            Assert.Equal("1001_anna", request.GetIDCardForLoggedInUser().IDCard.ID);
        }

        [Fact]
        public void GetUserByIDGivesEachMemberInOrder()
        {
            var request = new v1_Users_Request(SignIn());
            var users = request.GetUserByID(new[] { "1003_mia", "1002_jonas" }).UserProfiles;
            Assert.Equal(new[] { "Mia Wagner", "Jonas Keller" }, Array.ConvertAll(users, user => user.DisplayName));
            // One unknown id makes the API answer 404 for the whole call, which the test expects
            // to surface as an xUnit exception.
            Assert.ThrowsAny<Xunit.Sdk.XunitException>(() => request.GetUserByID(new[] { "1002_jonas", "nobody" }));
        }

        [Fact]
        public void FindByMailLoadsTheMembersProfileOnce()
        {
            var handler = SignIn();
            var found = new v1_Users_Request(handler).FindByMail(new[] { "nobody@example.com", "jonas.keller@example.com" });
            // The unknown address is dropped, so two emails give a total of 1.
            Assert.Equal(1, found.Total);

            var profile = found.Items.User.Profile(handler);
            Assert.Equal("jonas.keller@example.com", profile.ActiveEmail);
            // A second Profile call returns the same cached object; passing true loads a new one.
            Assert.Same(profile, found.Items.User.Profile(handler));
            Assert.NotSame(profile, found.Items.User.Profile(handler, true));
        }

        [Fact]
        public void UserLoginTradesNameAndPasswordForAnAccessToken()
        {
            var handler = new XingNetTokenHandler("test-key", "test-secret") { UserName = "mia.wagner@example.com", Password = "mia-pw" };
            // UserLogin mode sends UserName and Password for the API to match against a member, so
            // no request token or verifier is needed.
            Func<IRestResponse> login = () => ((RestClient)XingBaseClient.GetClient(handler, "", XingBaseClient.RequestMode.UserLogin))
                .Execute(new RestRequest("/v1/access_token", Method.POST));
            handler.Access_Token = HttpUtility.ParseQueryString(login().Content)["oauth_token"];
            Assert.Equal("Mia Wagner", new v1_Users_Request(handler).GetProfileForLoggedInUser().UserProfiles[0].DisplayName);

            handler.Password = "wrong";
            // A wrong password matches no member, so the API answers 401.
            Assert.Equal(HttpStatusCode.Unauthorized, login().StatusCode);
        }

        [Fact]
        public async Task SiteSignsInAndShowsTheMember()
        {
            var browser = new HttpClientHandler();
            using (var client = new HttpClient(browser))
            {
                var index = await client.GetAsync(Site + "/Home/Login");
                Assert.Equal(Site + "/", index.RequestMessage.RequestUri.ToString());
                Assert.Contains("<h2>Anna Berger</h2>", await index.Content.ReadAsStringAsync());
                Assert.Contains("anna.berger@example.com", await client.GetStringAsync(Site + "/Home/About"));
                Assert.Contains("Your contact page.", await client.GetStringAsync(Site + "/Home/Contact"));
                // The sign-in lives in the HttpOnly cookie named localhost.
                Assert.True(browser.CookieContainer.GetCookies(new Uri(Site))["localhost"].HttpOnly);
            }
            // The sign-in stays with its own browser: another one, not signed in, gets no one's profile.
            using (var other = new HttpClient())
            {
                Assert.False((await other.GetAsync(Site + "/Home/Index")).IsSuccessStatusCode);
            }
        }
    }
}
