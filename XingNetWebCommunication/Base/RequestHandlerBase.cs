/*
 * Stores the token handler given to the constructor in a public settable property, so code built
 * on this class reads credentials from it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Deserializers;

namespace XingNet.Web.Communication.Base
{
    public class RequestHandlerBase
    {
        public XingNetTokenHandler TokenHandler { get; set; }

        public RequestHandlerBase(XingNetTokenHandler _TokenHandler)
        {
            this.TokenHandler = _TokenHandler;
        }
    }
}
