/*
 * Fetches user profiles from three GET endpoints under /v1/users. Each method builds a relative
 * request, executes it through the client that XingBaseClient.GetClient returns for the stored
 * token handler, then checks the response with xUnit assertions. Only after those checks pass is
 * the JSON body deserialized into a UserResponse.
 */
using RestSharp;
using System.Net;
using System.Security;
using XingNet.Web.Model.UserProfile;
using Newtonsoft.Json;
using XingNet.Web.Communication.Base;

namespace XingNet.Web.Communication
{
    public class UserProfileHandler
    {
        /// <summary>
        /// The handler given to the constructor is reused for every request, so all calls share its
        /// token.
        /// </summary>
        XingNetTokenHandler TokenHandler { get; set; }
        public UserProfileHandler(XingNetTokenHandler _TokenHandler)
        {
            TokenHandler = _TokenHandler;
        }
        public UserResponse GetUserByID(string[] IDList)
        {
            //https://api.xing.com/v1/users/:ids
            string FormattedIDList = "";
            foreach (var item in IDList)
            {
                // The ids are joined with commas, so {"a", "b"} becomes "a,b" and an empty array
                // leaves the path as "/v1/users/". A null array throws before any request is sent.
                FormattedIDList += item + ",";
            }
            // TrimEnd drops the trailing comma left by the loop, turning "a,b," into "a,b".
            RestRequest restRequest = new RestRequest("/v1/users/" + FormattedIDList.TrimEnd(','));
            dynamic response = XingBaseClient.GetClient(TokenHandler).Execute(restRequest);
            Xunit.Assert.NotNull(response);
            // A null response or any status other than 200 makes the assertion throw, so
            // deserialization never sees a failed response.
            Xunit.Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JsonConvert.DeserializeObject<UserResponse>(response.Content);
        }
        public UserResponse GetProfileForLoggedInUser()
        {
            //https://api.xing.com/v1/users/me
            RestRequest restRequest = new RestRequest("/v1/users/me");
            dynamic response = XingBaseClient.GetClient(TokenHandler).Execute(restRequest);
            Xunit.Assert.NotNull(response);
            Xunit.Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JsonConvert.DeserializeObject<UserResponse>(response.Content);
        }
        public UserResponse GetIDCardForLoggedInUser()
        {
            //https://api.xing.com/v1/users/me/id_card
            RestRequest restRequest = new RestRequest("/v1/users/me/id_card");
            // The id_card body is also deserialized as a UserResponse.
            dynamic response = XingBaseClient.GetClient(TokenHandler).Execute(restRequest);
            Xunit.Assert.NotNull(response);
            Xunit.Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JsonConvert.DeserializeObject<UserResponse>(response.Content);
        }
    }
}
