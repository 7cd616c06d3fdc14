/*
 * Client for the "creative" endpoints. It lists creative IDs under an ad group, sends a status
 * change for a batch of IDs, and fetches statuses for a batch. Both batch methods copy the IDs
 * into a JSON idList and POST it inside MethodRetry.Try, passing 3 and the caller's cancellation
 * token. They then parse the reply and let ProccessResponse inspect it before using it.
 */
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Json;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    public class AdService : ServiceBase
    {
        public override string ServiceName
        {
            get { return "creative"; }
        }

        /// <summary>
        /// The group ID is always sent. status is added only when it is non-empty.
        /// </summary>
        public List<long> GetIDList(long adGroupID, string apiKey, string accessToken, string serveToken, CancellationToken token, string status = null)
        {
            var queryParams = new Dictionary<string, string>();
            queryParams.Add("groupId", adGroupID.ToString());
            if (!String.IsNullOrEmpty(status))
            {
                queryParams.Add("status", status);
            }

            return GetIDList("getIdListByGroupId", queryParams, "creativeIdList", apiKey, accessToken, serveToken, token);
        }

        /// <summary>
        /// The body holds idList, plus status when status is non-empty. ids is enumerated once
        /// while the array is built, so an empty sequence sends an empty idList. The result is the
        /// reply's effectedRecords value, cast to int.
        /// </summary>
        public int UpdateList(IEnumerable<long> ids, string apiKey, string accessToken, string serveToken, CancellationToken token, string status = null, string title = null, string destinationUrl = null, string displayUrl = null)
        {
            JsonObject jresult = null;
            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "updateByIdList"));
            JsonObject jo = new JsonObject();
            var ja = new JsonArray();
            foreach (var id in ids)
            {
                ja.Add(new JsonValue(id));
            }
            jo["idList"] = ja;
            if (!String.IsNullOrEmpty(status))
            {
                jo["status"] = new JsonValue(status);
            }

            // The lambda assigns this captured local, so the reply is read here once
            // MethodRetry.Try has returned.
            string responseResult = string.Empty;
            MethodRetry.Try(() =>
            {
                responseResult = Post(apiKey, accessToken, serveToken, jo, url, token);
            }, 3, token);
            jresult = JsonObject.Parse(responseResult);
            ProccessResponse(jresult);
            return (int)jresult.GetInt("effectedRecords");
        }

        /// <summary>
        /// Returns the whole parsed reply without extracting fields, so looking up fields is left
        /// to the caller.
        /// </summary>
        public JsonObject GetStatus(IEnumerable<long> ids, string apiKey, string accessToken, string serveToken, CancellationToken token)
        {
            JsonObject jresult = null;
            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "getStatusByIdList"));
            JsonObject jo = new JsonObject();
            var ja = new JsonArray();
            foreach (var id in ids)
            {
                ja.Add(new JsonValue(id));
            }
            jo["idList"] = ja;

            string responseResult = string.Empty;
            MethodRetry.Try(() =>
            {
                responseResult = Post(apiKey, accessToken, serveToken, jo, url, token);
            }, 3, token);
            jresult = JsonObject.Parse(responseResult);
            ProccessResponse(jresult);
            return jresult;
        }
    }
}
