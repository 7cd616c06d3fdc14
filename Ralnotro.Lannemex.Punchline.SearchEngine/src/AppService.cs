/*
 * Calls the "tool" service's checkUpdate action with an authenticated GET inside MethodRetry.Try.
 * It returns the parsed reply after ProccessResponse has examined it.
 */
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Json;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    public class AppService : ServiceBase
    {
        public override string ServiceName
        {
            get { return "tool"; }
        }

        public JsonObject CheckUpdate(string apiKey, string accessToken, string serveToken, CancellationToken token)
        {
            JsonObject jresult = null;
            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "checkUpdate"));
            
            string responseResult = string.Empty;
            // Unlike the other service calls here, this one uses Get, so no JSON body is sent.
            MethodRetry.Try(() =>
            {
                responseResult = Get(apiKey, accessToken, serveToken, url, token);
            }, 3, token);
            jresult = JsonObject.Parse(responseResult);
            ProccessResponse(jresult);
            return jresult;
        }
    }
}
