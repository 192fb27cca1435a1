/*
 * Holds one user's profile as read from the API's Json: Newtonsoft.Json binds each property to the
 * snake_case key named in its attribute, so "display_name" fills DisplayName and "active_email"
 * fills ActiveEmail.
 */
using Newtonsoft.Json;

namespace XingNet.Web.Model.v1_Users
{
    /// <summary>
    /// The Json Profile of a user in Xing
    /// </summary>
    public class UserProfile
    {
        [JsonProperty(PropertyName = "id")]
        public string ID { get; set; }

        [JsonProperty(PropertyName = "first_name")]
        public string FirstName { get; set; }

        [JsonProperty(PropertyName = "last_name")]
        public string LastName { get; set; }

        [JsonProperty(PropertyName = "display_name")]
        public string DisplayName { get; set; }

        [JsonProperty(PropertyName = "active_email")]
        public string ActiveEmail { get; set; }

        [JsonProperty(PropertyName = "permalink")]
        public string Permalink { get; set; }
    }
}
