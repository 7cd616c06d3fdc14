/*
 * Holds the three per-request credential strings. The constructor builds, once, the
 * WebHeaderCollection that carries them together with the application ID from
 * Enviroment.Version.APP_ID.
 */
using Ralnotro.Lannemex.Punchline.Enviroment;
using System;
using System.Net;
using System.Web;

namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    class PucnchlineHeader 
    {
        public PucnchlineHeader(string apiKey, string accessToken, string serveToken)
        {
            ApiKey = apiKey;
            AccessToken = accessToken;
            ServeToken = serveToken;
            header = new WebHeaderCollection();
            header.Add("apiKey", apiKey);
            header.Add("accessToken", accessToken);
            header.Add("serveToken", serveToken);
            header.Add("appId", Enviroment.Version.APP_ID);
        }

        /// <summary>
        /// Setting these properties later does not change Header, whose values were copied in the
        /// constructor.
        /// </summary>
        public string ApiKey { get; set; }
        public string AccessToken { get; set; }
        public string ServeToken { get; set; }

        private WebHeaderCollection header = null;
        public WebHeaderCollection Header
        {
            get
            {
                return header;
            }
        }


    }
}
