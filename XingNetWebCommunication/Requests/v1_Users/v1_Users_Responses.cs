/*
 * Json.NET maps user API replies onto these classes: a "users" array of profiles, an email lookup
 * holding a total and one item that pairs an email with a user id, and a profile under "id_card".
 * User_Lazy carries only the id and loads the full profile on request.
 */
using Newtonsoft.Json;
using XingNet.Web.Model.v1_Users;

namespace XingNet.Web.Communication.Requests.v1_Users
{
    public class Users
    {
        /// <summary>
        /// Provides The Json Profile of a user in Xing
        /// </summary>
        [JsonProperty(PropertyName = "users")]
        public UserProfile[] UserProfiles { get; set; }
    }

    public class FindByMail
    {
        [JsonProperty(PropertyName = "total")]
        public int Total { get; set; }

        [JsonProperty(PropertyName = "items")]
        public FindByMail_Items Items { get; set; }
    }

    public class FindByMail_Items
    {
        [JsonProperty(PropertyName = "email")]
        public string Email { get; set; }

        [JsonProperty(PropertyName = "user")]
        public User_Lazy User { get; set; }
    }

    public class User_Lazy
    {
        [JsonProperty(PropertyName = "id")]
        public string ID;

        /// <summary>
        /// Holds the loaded profile; it stays null until the first Profile call.
        /// </summary>
        UserProfile _Profile;
        public UserProfile Profile(Base.XingNetTokenHandler _TokenHandler, bool ForceReload = false)
        {
            // Loads when nothing is held yet or ForceReload is true; otherwise the held profile
            // comes back with no request.
            if (_Profile == default(UserProfile) || ForceReload)
            {
                // Requests this one ID with the given token handler, then keeps and returns the
                // first profile of the reply.
                _Profile = new XingNet.Web.Communication.Requests.v1_Users_Request(_TokenHandler).GetUserByID(new string[] { ID.ToString() }).UserProfiles[0];
                return _Profile;
            }
            else { return _Profile; }
        }
    }

    public class v1_Users_IDCard
    {
        /// <summary>
        /// The member's ID card: id, display name and permalink
        /// </summary>
        [JsonProperty(PropertyName = "id_card")]
        public UserProfile IDCard { get; set; }
    }
}
