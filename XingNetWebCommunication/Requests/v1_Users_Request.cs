/*
 * Wraps the user endpoints of a REST API. Each method builds a RestSharp request for a fixed or
 * comma-joined path, gets a client from XingBaseClient using the token handler held by the base
 * class, executes it, and deserializes the JSON body into a model type. Responses are checked with
 * xUnit assertions, so a null response or any status other than 200 throws instead of returning.
 * The token handler is the only shared state, and the methods can be called in any order.
 */
using Newtonsoft.Json;
using RestSharp;
using System.Net;
using Xunit;
using XingNet.Web.Communication.Base;
using XingNet.Web.Communication.Requests.v1_Users;
using XingNet.Web.Model.Fields_User;

namespace XingNet.Web.Communication.Requests
{
    public class v1_Users_Request : RequestHandlerBase
    {
        /// <summary>
        /// The handler is passed to the base class, which exposes it as TokenHandler for every call
        /// below.
        /// </summary>
        public v1_Users_Request(XingNetTokenHandler _TokenHandler) : base(_TokenHandler)
        {
        }

        /// <summary>
        /// Maps the JSON key "users" onto this array when Newtonsoft serializes or deserializes the
        /// object.
        /// </summary>
        [JsonProperty(PropertyName = "users")]
        public Model.v1_Users.UserProfile[] UserProfiles { get; set; }

        public Users GetUserByID(string[] IDList)
        {
            // IDs are joined with commas, so {"a","b"} gives the path "/v1/users/a,b"; an empty array
            // gives "/v1/users/".
            string List = "";
            foreach (string ID in IDList)
            {
                List += ID + ",";
            }
            // TrimEnd removes every trailing comma, so an ID that itself ends in a comma loses it
            // too.
            RestRequest request = new RestRequest("/v1/users/" + List.TrimEnd(','));
            // The client is dynamic, so Execute and StatusCode are bound at run time rather than
            // checked at compile time.
            dynamic restClient = XingBaseClient.GetClient(TokenHandler);
            var restResponse = restClient.Execute(request);

            Assert.NotNull(restResponse);

            // Assert.Equal throws on a mismatch, so deserialization only runs for a 200 OK
            // response.
            Assert.Equal(HttpStatusCode.OK, restResponse.StatusCode);

            Users result = JsonConvert.DeserializeObject<Users>(restResponse.Content);
            return result;
        }

        /// <summary>
        /// GetProfileForLoggedInUser
        /// </summary>
        /// <returns>Users</returns>
        public Users GetProfileForLoggedInUser()
        {
            RestRequest request = new RestRequest("/v1/users/me");
            dynamic restClient = XingBaseClient.GetClient(TokenHandler);
            var restResponse = restClient.Execute(request);
            Assert.NotNull(restResponse);

            Assert.Equal(HttpStatusCode.OK, restResponse.StatusCode);

            Users result = JsonConvert.DeserializeObject<Users>(restResponse.Content);
            return result;
        }

        /// <summary>
        /// IDCard
        /// </summary>
        /// <returns>v1_Users_IDCard</returns>
        public v1_Users_IDCard GetIDCardForLoggedInUser()
        {
            RestRequest request = new RestRequest("/v1/users/me/id_card");
            dynamic restClient = XingBaseClient.GetClient(TokenHandler);
            var restResponse = restClient.Execute(request);
            Assert.NotNull(restResponse);

            Assert.Equal(HttpStatusCode.OK, restResponse.StatusCode);

            v1_Users_IDCard result = JsonConvert.DeserializeObject<v1_Users_IDCard>(restResponse.Content);
            return result;
        }

        /// <summary>
        /// Find user by Email Address
        /// </summary>
        /// <param name="Emails"></param>
        /// <param name="Fields"></param>
        /// <returns>FindByMail</returns>
        public FindByMail FindByMail(string[] Emails, Fields Fields = Fields.None)
        {
            // Addresses are joined with commas, like the IDs above, and sent as one "emails" parameter.
            string email = "";
            foreach (string Email in Emails)
            {
                email += Email + ",";
            }

            RestRequest request = new RestRequest("/v1/users/find_by_emails");
            // Unlike the other calls, this one requests a client in ProtectedData mode.
            dynamic restClient = XingBaseClient.GetClient(TokenHandler, "", XingBaseClient.RequestMode.ProtectedData);

            // With RestSharp's default GET method, this parameter is sent in the query string.
            request.AddParameter("emails", email.TrimEnd(','));

            var restResponse = restClient.Execute(request);

            Assert.NotNull(restResponse);

            Assert.Equal(HttpStatusCode.OK, restResponse.StatusCode);

            FindByMail result = JsonConvert.DeserializeObject<FindByMail>(restResponse.Content);
            return result;
        }
    }
}
