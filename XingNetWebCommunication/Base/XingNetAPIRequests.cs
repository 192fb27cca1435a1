/*
 * Declares an internal class with no members, visible only inside this assembly.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Authenticators;

namespace XingNet.Web.Communication.Base
{
    class XingNetAPIRequests
    {
    }
}
