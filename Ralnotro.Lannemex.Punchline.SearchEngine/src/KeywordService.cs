/*
 * Client for the "keyword" endpoints. It lists keyword IDs under an ad group with optional status
 * and match-type filters, and it adds keywords from a prepared JSON payload. It also updates
 * status for a batch of IDs and reads statuses for a batch. Each request targets
 * baseUrl/ServiceName/action with the three credential strings, and each reply is parsed and
 * passed to ProccessResponse before its fields are read. The batch calls run inside
 * MethodRetry.Try with 3 and the token, while Add posts once. GetResultIDs is overridden to take
 * the first entry of keywordIdList.
 */
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Json;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    public class KeywordService : ServiceBase
    {
        public override string ServiceName
        {
            get { return "keyword"; }
        }

        /// <summary>
        /// status and matchType are added only when non-empty, so passing null or an empty string
        /// sends no such parameter.
        /// </summary>
        public List<long> GetIDList(long adGroupID, string apiKey, string accessToken, string serveToken, CancellationToken token, string status = null, string matchType = null)
        {
            var queryParams = new Dictionary<string, string>();
            queryParams.Add("groupId", adGroupID.ToString());
            if (!String.IsNullOrEmpty(status))
            {
                queryParams.Add("status", status);
            }
            if (!String.IsNullOrEmpty(matchType))
            {
                queryParams.Add("matchType", matchType);
            }

            return GetIDList("getIdListByGroupId", queryParams, "keywordIdList", apiKey, accessToken, serveToken, token);
        }

        /// <summary>
        /// groupID is not read here, and the request body is joEntities as given. If the reply has
        /// no keywordIdList array, the result is an empty list.
        /// </summary>
        public List<long> Add(long groupID, JsonObject joEntities, string apiKey, string accessToken, string serveToken, CancellationToken token)
        {
            List<long> keywordIds = new List<long>();
            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "add"));
            string responseResult = Post(apiKey, accessToken, serveToken, joEntities, url, token);

            JsonObject jresult = JsonObject.Parse(responseResult);
            ProccessResponse(jresult);
            if(jresult.GetArray("keywordIdList") != null)
            {
                foreach (var id in jresult.GetArray("keywordIdList"))
                {
                    keywordIds.Add(Convert.ToInt64(id));
                }
            }
            return keywordIds;
        }

        /// <summary>
        /// The body is built from idList, plus status when status is non-empty. The result is the
        /// reply's effectedRecords value, cast to int.
        /// </summary>
        public int UpdateList(IEnumerable<long> ids, string apiKey, string accessToken, string serveToken, CancellationToken token, string status = null, double? price = default(double?), string destinationUrl = null, string matchType = null)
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
        /// Reads the first element of keywordIdList. For example, a reply listing 812 and 813
        /// yields 812. Only that first ID is returned, even when the array holds several.
        /// </summary>
        protected override long GetResultIDs(JsonObject result)
        {
            JsonArray list = result.GetArray("keywordIdList");

            return list.GetInt(0);
        }

        /// <summary>
        /// Sends the same idList request shape as the creative status query, but to the keyword
        /// endpoint, and returns the full parsed reply.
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
