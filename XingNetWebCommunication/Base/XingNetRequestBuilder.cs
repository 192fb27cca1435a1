/*
 * Declares an empty internal class that can only be used within this assembly.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Authenticators;


namespace XingNet.Web.Communication.Base
{
    class XingNetRequestBuilder
    {
    }
}
