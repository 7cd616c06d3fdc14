/*
 * Wraps the "group" endpoints of the remote API on top of ServiceBase. It lists ad group IDs under
 * a campaign with optional filters, and it bulk-adds groups from a prepared JSON payload. Both
 * methods build the address from baseUrl, ServiceName and an action name, and they send the three
 * credential strings with the request. The parsed reply goes to ProccessResponse before any IDs
 * are read from it.
 */
using Ralnotro.Lannemex.Punchline.Json;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    public class AdGroupService : ServiceBase
    {
        public override string ServiceName
        {
            get { return "group"; }
        }

        /// <summary>
        /// Only non-empty filters become query parameters. fromTime is written with the pattern
        /// yyyy-MM-dd HH:mm:ss, a 24-hour clock with seconds. The IDs are read from the reply's
        /// groupIdList field.
        /// </summary>
        public List<long> GetIDList(long campaignID, string apiKey, string accessToken, string serveToken, CancellationToken token, string status = null, DateTime? fromTime = default(DateTime?))
        {
            var queryParams = new Dictionary<string, string>();
            queryParams.Add("campaignId", campaignID.ToString());
            if (!String.IsNullOrEmpty(status))
            {
                queryParams.Add("status", status);
            }
            if(fromTime.HasValue)
            {
                queryParams.Add("fromTime", fromTime.Value.ToString("yyyy-MM-dd HH:mm:ss"));
            }

            return GetIDList("getIdListByCampaignId", queryParams, "groupIdList", apiKey, accessToken, serveToken, token);
        }

        /// <summary>
        /// The Post is not wrapped in MethodRetry, so one failed request ends the call. When the
        /// reply has no groupsIdList array, the result is an empty list. Otherwise each element is
        /// converted with Convert.ToInt64.
        /// </summary>
        public List<long> Add(long campaignId, JsonObject joEntities, string apiKey, string accessToken, string serveToken, CancellationToken token)
        {
            List<long> groupIds = new List<long>();
            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "bulkAdd"));
            string responseResult = Post(apiKey, accessToken, serveToken, joEntities, url, token);

            JsonObject jresult = JsonObject.Parse(responseResult);
            ProccessResponse(jresult);
            if (jresult.GetArray("groupsIdList") != null)
            {
                foreach (var id in jresult.GetArray("groupsIdList"))
                {
                    groupIds.Add(Convert.ToInt64(id));
                }
            }
            return groupIds;
        }
    }
}
