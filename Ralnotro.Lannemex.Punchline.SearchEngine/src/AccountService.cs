/*
 * Wraps the account operations of a remote API. Each public method builds a URL of the form
 * baseUrl/account/<operation>?format=json and sends it with the caller's apiKey, accessToken and
 * serveToken headers. It then parses the JSON reply and passes it to the inherited
 * ProccessResponse, which may throw QuotaNotEnoughException or raise the Failed event. Read calls
 * go through the base Get helper inside MethodRetry.Try with a count of 3, so RemainedQuota can be
 * refreshed from their response headers. The two update calls post directly through Http.Post and
 * turn a cancelled request into OperationCanceledException. TryDownloadFile adds a second step: it
 * checks a file's generation state and downloads the file only when generation has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Globalization;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Json;
using Ralnotro.Lannemex.Punchline.Json.JsonObjectSerializer;
using Ralnotro.Lannemex.Punchline.Https;
using System.Threading;


namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    /// <summary>
    /// Account-level operations; URL building, the authenticated Get helper and reply checking all
    /// come from ServiceBase, and only ServiceName is supplied here.
    /// </summary>
    public class AccountService : ServiceBase
    {
        public override string ServiceName
        {
            // Becomes the second URL path segment, so every request here targets
            // baseUrl/account/<operation>.
            get { return "account"; }
        }

       /// <summary>
        /// To get the information of the searchengine account, including:
        /// Balance, Yesterday consume, Current month consume, Safe Budget, Quota, etc.
       /// </summary>
       /// <param name="apiKey">ApiKey</param>
       /// <param name="accessToken">AccessToken</param>
        /// <param name="serveToken">Serve Token</param>
       /// <returns>Account information</returns>
        /// account/getInfo
        public JsonObject Get(string apiKey, string accessToken, string serveToken, CancellationToken token)
        {
            JsonObject result = null;

            // JsonFormat appends the query start, giving baseUrl/account/getInfo?format=json, so
            // any later parameter in this class is added with a leading '&'.
            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "getInfo"));
            string responseResult = string.Empty;
            // The lambda writes into the captured responseResult, so the body from the last
            // attempt that ran is available once MethodRetry.Try returns; the count 3 and the
            // token are handed to MethodRetry.Try.
            MethodRetry.Try(() =>
            {
                responseResult = Get(apiKey, accessToken, serveToken, url, token);
            }, 3, token);
            result = JsonObject.Parse(responseResult);

            // ProccessResponse throws only for QuotaNotEnough; other error codes raise Failed, and
            // the parsed object is still returned to the caller.
            ProccessResponse(result);
            return result;
        }

        /// <summary>
        /// 获取账户下所有对象
        /// </summary>
        /// account/getAllObjects
        public JsonObject GetAllObjects(string apiKey, string accessToken, string serveToken, CancellationToken token, List<long> campaignIDs)
        {
            JsonObject result = null;

            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "getAllObjects"));
            string responseResult = string.Empty;
            // The idList parameter is added only for a non-null, non-empty list; with null or an
            // empty list the request carries no idList at all.
            if (campaignIDs != null && campaignIDs.Count > 0)
            {
                url += "&idList=";
                JsonArray arr = new JsonArray();
                foreach (long id in campaignIDs)
                {
                    arr.Add(new JsonValue(id));
                }
                // The IDs go into the query string as the JSON text of the array, so IDs 11 and 12
                // become one idList value holding both numbers; the text is appended without URL
                // encoding.
                url += arr.ToString();
            }
            MethodRetry.Try(() =>
            {
                responseResult = Get(apiKey, accessToken, serveToken, url, token);
            }, 3, token);
            result = JsonObject.Parse(responseResult);

            ProccessResponse(result);
            return result;
        }

        /// <summary>
        /// Performs one status check per call and does not wait or loop, so a caller that gets
        /// Pending or Processing has to call again later to obtain the file.
        /// </summary>
        public FileStateInfo TryDownloadFile(string apiKey, string accessToken, string serveToken, CancellationToken token, string fileId, string fileName)
        {
            JsonObject result = null;

            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "getFileState"));
            // fileId is appended as given, without URL encoding.
            url = url + "&fileId=" + fileId;
            string responseResult = string.Empty;
            MethodRetry.Try(() =>
            {
                responseResult = Get(apiKey, accessToken, serveToken, url, token);
            }, 3, token);
            result = JsonObject.Parse(responseResult);
            ProccessResponse(result);

            FileStateInfo fileInfo = new FileStateInfo();
            // Maps the isGenerated text: success, pending and process must match exactly, and any
            // other value, including a different letter case, becomes Failed.
            if (result.GetString("isGenerated") == "success")
            {
                fileInfo.GenerationState = GenerationStateType.Success;
            }
            else if (result.GetString("isGenerated") == "pending")
            {
                fileInfo.GenerationState = GenerationStateType.Pending;
            }
            else if (result.GetString("isGenerated") == "process")
            {
                fileInfo.GenerationState = GenerationStateType.Processing;
            }
            else{
                fileInfo.GenerationState= GenerationStateType.Failed;
            }
            // MD5 and path are filled in for every state, so the caller can check the saved file
            // against fileMd5 or reuse the path.
            fileInfo.MD5 = result.GetString("fileMd5");
            fileInfo.FilePath = result.GetString("filePath");
            if (fileInfo.GenerationState == GenerationStateType.Success)
            {
                // The file is saved under fileName only on Success; the timeout is 20 * 60 * 1000
                // = 1,200,000, which is twenty minutes when read as milliseconds.
                Http.DownloadFile(fileInfo.FilePath, fileName, timeout: 20 * 60 * 1000);
            }
            return fileInfo;
        }

        /// <summary>
        /// account/getExcludeIp
        /// </summary>
        public JsonObject GetExcludeIP(string apiKey, string accessToken, string serveToken, CancellationToken token)
        {
            JsonObject result = null;
            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "getExcludeIp"));
            string responseResult = string.Empty;
            MethodRetry.Try(() =>
            {
                responseResult = Get(apiKey, accessToken, serveToken, url, token);
            }, 3, token);
            result = JsonObject.Parse(responseResult);

            ProccessResponse(result);

            return result;
        }

        /// <summary>
        /// Sends the comma-separated entries of excludeIp once, as excludeIpList=&lt;JSON
        /// array&gt;, with no MethodRetry wrapper; excludeIp must not be null because Split is
        /// called on it directly.
        /// </summary>
        public void UpdateExcludeIP(string excludeIp, string apiKey, string accessToken, string serveToken, CancellationToken token)
        {
            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "updateExcludeIp"));

            PucnchlineHeader header = new PucnchlineHeader(apiKey, accessToken, serveToken);
            WebHeaderCollection responseHeader = null;
            string responseConent = string.Empty;
            #region prepare post string
            JsonArray jaExcludeIP = new JsonArray();
            // Empty entries are dropped but spaces are kept: "a,,b" gives two entries, while "a,
            // b" keeps the leading space of " b".
            string[] ips = excludeIp.Split(',');
            if (ips.Length > 0)
            {
                foreach (var ip in ips)
                {
                    if (!string.IsNullOrEmpty(ip))
                    {
                        jaExcludeIP.Add(new JsonValue(ip));
                    }
                }
            }
            #endregion
            string rawPostString = jaExcludeIP.ToString();

            string result = string.Empty;
            try
            {
                // The token's WaitHandle is passed as syncEvent, which ties the request to the
                // caller's cancellation.
                result = Http.Post(url, string.Format("excludeIpList={0}",rawPostString), ref responseHeader, syncEvent: token.WaitHandle, requestHeaders: header.Header);
            }
            catch (WebException ex)
            {
                // A request cancelled through that handle surfaces as a WebException with status
                // RequestCanceled and is turned into OperationCanceledException; every other
                // WebException is rethrown with its stack intact.
                if (ex.Status == WebExceptionStatus.RequestCanceled)
                {
                    throw new OperationCanceledException("Wweb resuqest cancceled");
                }
                else
                {
                    throw;
                }
            }
            PunchlineResponseHeader punchlineHeaders = new PunchlineResponseHeader(responseHeader);
            JsonObject response = JsonObject.Parse(result);

            // The reply is still checked, so a non-zero code raises Failed, or throws for
            // QuotaNotEnough.
            ProccessResponse(response);
        }

        /// <summary>
        /// Sent once, with no retry. The budget is formatted with the invariant culture.
        /// </summary>
        public void UpdateBudget(double newBudget, string apiKey, string accessToken, string serveToken, CancellationToken token)
        {
            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "updateBudget"));

            PucnchlineHeader header = new PucnchlineHeader(apiKey, accessToken, serveToken);
            WebHeaderCollection responseHeader = null;
            string responseConent = string.Empty;

            string result = string.Empty;
            try
            {
                // With the invariant culture, 1234.5 is sent as budget=1234.5 on any locale, never
                // as budget=1234,5.
                result = Http.Post(url, string.Format(CultureInfo.InvariantCulture, "budget={0}", newBudget), ref responseHeader, syncEvent: token.WaitHandle, requestHeaders: header.Header);
            }
            catch (WebException ex)
            {
                // Cancellation is translated the same way as in UpdateExcludeIP.
                if (ex.Status == WebExceptionStatus.RequestCanceled)
                {
                    throw new OperationCanceledException("Wweb resuqest cancceled");
                }
                else
                {
                    throw;
                }
            }
            PunchlineResponseHeader punchlineHeaders = new PunchlineResponseHeader(responseHeader);
            JsonObject response = JsonObject.Parse(result);

            ProccessResponse(response);
        }

        /// <summary>
        /// Returns the account's campaign IDs as longs; the reply goes through ProccessResponse
        /// before the campaignIdList array is read.
        /// </summary>
        public List<long> GetCampaignIDList(string apiKey, string accessToken, string serveToken, CancellationToken token)
        {
            List<long> result = new List<long>();
            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "getCampaignIdList"));
            string responseResult = string.Empty;
            MethodRetry.Try(() =>
            {
                responseResult = Get(apiKey, accessToken, serveToken, url, token);
            }, 3, token);
            JsonObject jsonResult = JsonObject.Parse(responseResult);
            ProccessResponse(jsonResult);
            foreach (object idObj in jsonResult.GetArray("campaignIdList"))
            {
                // Convert.ToInt64 turns each element into a long, whatever numeric type the JSON
                // library stored it as.
                result.Add(Convert.ToInt64(idObj));
            }
            return result;
        }
    }
}
