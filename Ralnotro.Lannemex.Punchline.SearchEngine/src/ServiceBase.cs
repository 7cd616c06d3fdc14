/*
 * Provides the shared plumbing for the API service classes. A subclass supplies ServiceName, and
 * the base builds URLs as baseUrl/ServiceName/operation?format=json. It sends them through Get or
 * Post with the three credential headers and records the remaining quota from the response
 * headers. The single-id and id-list reads and the add, update and delete methods parse each reply
 * and check it with ProccessResponse. ProccessResponse maps error codes to ErrorDetail entries,
 * throws QuotaNotEnoughException for that one code and reports the rest through the Failed event
 * instead of throwing. Reads are sent as GET and writes as form-encoded POST, each inside
 * MethodRetry.Try with a count of 3, while GetIDList skips the reply check.
 */
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.Enviroment;
using Ralnotro.Lannemex.Punchline.Json;
using Ralnotro.Lannemex.Punchline.Json.JsonObjectSerializer;
using Ralnotro.Lannemex.Punchline.Https;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Threading;
using System.Web;

namespace Ralnotro.Lannemex.Punchline.SearchEngine
{
    /// <summary>
    /// Subclasses must override ServiceName; they may override the virtual operations or
    /// GetResultIDs for endpoints whose replies differ.
    /// </summary>
    public abstract class ServiceBase
    {
        /// <summary>
        /// Raised by ProccessResponse with the mapped errors in place of an exception, so a caller
        /// with no subscriber sees such errors only in the parsed reply it gets back.
        /// </summary>
        public event EventHandler<FailedEventArgs> Failed;

        protected ServiceBase()
        { }

        /// <summary>
        /// Read once, when the type is initialized, from the ApiBaseUrl app setting; the built-in
        /// default is used when the key is missing, and later config changes have no effect on the
        /// running process.
        /// </summary>
        protected static readonly string baseUrl = System.Configuration.ConfigurationManager.AppSettings["ApiBaseUrl"] ?? "https://api.e.360.cn/1.0";
        protected HttpMethod requestMethodType;

        public abstract string ServiceName { get; }

        /// <summary>
        /// Static, so one lock is shared by every service instance, although remainedQuota is
        /// stored per instance.
        /// </summary>
        protected static readonly object objLock = new object();
        protected long? remainedQuota = null;
        /// <summary>
        /// Reads and writes go through the lock because reads and writes of a long? are not
        /// guaranteed to be atomic; the value stays null until a response with result code 10000 is
        /// handled.
        /// </summary>
        public long? RemainedQuota
        {
            get
            {
                lock (objLock)
                {
                    return remainedQuota;
                }
            }
            set
            {
                lock (objLock)
                {
                    remainedQuota = value;
                }
            }
        }

        /// <summary>
        /// Appends the query start, so ".../account/getInfo" becomes
        /// ".../account/getInfo?format=json"; callers then add further parameters with '&amp;'.
        /// </summary>
        protected string JsonFormat(string url)
        {
            return string.Format("{0}?format=json", url);
        }

        /// <summary>
        /// Reads one array of IDs named resultName from an operation's reply. The parameters are
        /// appended as &amp;key=value without URL encoding, and the reply is not passed through
        /// ProccessResponse.
        /// </summary>
        public virtual List<long> GetIDList(string apiName, Dictionary<string, string> parameters, string resultName, string apiKey, string accessToken, string serveToken, CancellationToken token)
        {

            List<long> response = new List<long>();
            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, apiName));
            foreach (KeyValuePair<string, string> item in parameters)
            {
                url += string.Format("&{0}={1}", item.Key, item.Value);
            }
            string responseResult = string.Empty;
            MethodRetry.Try(() =>
            {
                responseResult = Get(apiKey, accessToken, serveToken, url, token);
            }, 3, token);
            var result = JsonObject.Parse(responseResult).GetArray(resultName);
            // A missing or empty array gives an empty list, not an error.
            if (result == null || result.Length == 0)
            {
                return new List<long>();
            }
            foreach (object idObj in result)
            {
                response.Add(Convert.ToInt64(idObj));
            }
            return response;
        }

        /// <summary>
        /// Fetches one entity through getInfoById, with the id added to the query by AddParameter.
        /// </summary>
        public virtual JsonObject Get(long id, string apiKey, string accessToken, string serveToken, CancellationToken token)
        {
            JsonObject result = null;
            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "getInfoById")).AddParameter("id", id);
            string responseResult = string.Empty;
            MethodRetry.Try(() =>
            {
                responseResult = Get(apiKey, accessToken, serveToken, url, token);
            }, 3, token);
            result = JsonObject.Parse(responseResult);
            ProccessResponse(result);

            return result;
        }

        public virtual JsonObject Get(IEnumerable<long> ids, string apiKey, string accessToken, string serveToken, CancellationToken token)
        {
            JsonObject result = null;
            JsonObject joBody = new JsonObject();

            JsonArray jaIds = new JsonArray();
            // ids is enumerated once into a JSON array, and that array's text becomes the idList
            // query value; ids 3 and 4, for example, yield one idList holding both.
            foreach (var id in ids)
            {
                jaIds.Add(new JsonValue(id));
            }

            joBody["idList"] = jaIds;

            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "getInfoByIdList"));
            url = url + "&idList=" + jaIds.ToString();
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
        /// Posts joEntity to the add operation and returns the ID taken from the reply by
        /// GetResultIDs, which reads "id" unless a subclass overrides it.
        /// </summary>
        public virtual long Add(JsonObject joEntity, string apiKey, string accessToken, string serveToken, CancellationToken token)
        {
            JsonObject result = null;

            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "add"));
            string responseResult = string.Empty;
            MethodRetry.Try(() =>
            {
                responseResult = Post(apiKey, accessToken, serveToken, joEntity, url, token);
            }, 3, token);
            result = JsonObject.Parse(responseResult);
            ProccessResponse(result);

            return GetResultIDs(result);
        }

        /// <summary>
        /// Posts joEntity to the update operation and returns the reply's id field.
        /// </summary>
        public virtual long Edit(JsonObject joEntity, string apiKey, string accessToken, string serveToken, CancellationToken token)
        {
            JsonObject result = null;

            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "update"));
            string responseResult = string.Empty;
            MethodRetry.Try(() =>
            {
                responseResult = Post(apiKey, accessToken, serveToken, joEntity, url, token);
            }, 3, token);
            result = JsonObject.Parse(responseResult);
            ProccessResponse(result);

            return result.GetInt("id");
        }

        public virtual int Remove(long id, string apiKey, string accessToken, string serveToken, CancellationToken token)
        {
            JsonObject result = null;

            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "deleteById"));
            string responseResult = string.Empty;
            JsonObject joBody = new JsonObject();
            // The body {"id": id} is sent by Post as the form field id=<value>; the method returns
            // effectedRecords cast to int.
            joBody["id"] = new JsonValue(id);
            MethodRetry.Try(() =>
            {
                responseResult = Post(apiKey, accessToken, serveToken, joBody, url, token);
            }, 3, token);
            result = JsonObject.Parse(responseResult);
            ProccessResponse(result);

            return (int)result.GetInt("effectedRecords");
        }

        public virtual int RemoveList(IEnumerable<long> ids, string apiKey, string accessToken, string serveToken, CancellationToken token)
        {
            JsonObject result = null;
            JsonObject joBody = new JsonObject();

            JsonArray jaIds = new JsonArray();
            foreach (var id in ids)
            {
                jaIds.Add(new JsonValue(id));
            }
            // All ids go into one idList form field holding the JSON array text, which Post
            // URL-encodes.
            joBody["idList"] = jaIds;

            string url = JsonFormat(string.Format("{0}/{1}/{2}", baseUrl, ServiceName, "deleteByIdList"));
            string responseResult = string.Empty;
            MethodRetry.Try(() =>
            {
                responseResult = Post(apiKey, accessToken, serveToken, joBody, url, token);
            }, 3, token);
            result = JsonObject.Parse(responseResult);
            ProccessResponse(result);

            return (int)result.GetInt("effectedRecords");
        }

        /// <summary>
        /// A virtual hook, so services whose add reply carries the new ID elsewhere can override
        /// it.
        /// </summary>
        protected virtual long GetResultIDs(JsonObject result)
        {
            return result.GetInt("id");
        }

        protected List<ErrorDetail> ProccessResponse(JsonObject jo)
        {
            // The list of mapped errors is returned, and it stays empty when the reply has code 0
            // and no failures array.
            List<ErrorDetail> lstResult = new List<ErrorDetail>();

            // A non-zero top-level code yields exactly one error: the catalogue entry for that
            // code, or the FailToUploadFile entry when the code is not defined in ErrorCode.
            if (jo.GetInt("code") != 0)
            {
                ErrorDetail error = ErrorDetailDefination.ErrorDetails[ErrorCode.FailToUploadFile];
                int code = (int)jo.GetInt("code");
                if (Enum.IsDefined(typeof(ErrorCode), code))
                {
                    error = ErrorDetailDefination.ErrorDetails[(ErrorCode)code];
                    // QuotaNotEnough is the one code that throws, and it throws before Failed is
                    // raised, so subscribers are not notified of it.
                    if (error.Code == ErrorCode.QuotaNotEnough) throw new QuotaNotEnoughException();
                }
                lstResult.Add(error);
                OnFailed(lstResult);
            }
            else if (jo.GetArray("failures") != null)
            {
                // With code 0, a failures array reports per-item errors; each item becomes one
                // list entry in array order, and Failed is raised even when the array is empty.
                JsonArray ja = jo.GetArray("failures");
                for (int i = 0; i < ja.Length; i++)
                {
                    ErrorDetail error = ErrorDetailDefination.ErrorDetails[ErrorCode.FailToUploadFile];
                    JsonObject joFailure = ja.GetObject(i);
                    int code = (int)joFailure.GetInt("code");
                    if (Enum.IsDefined(typeof(ErrorCode), code))
                    {
                        // A defined code gets a new ErrorDetail carrying the item's description,
                        // or an empty string when there is none; an undefined code reuses the
                        // FailToUploadFile catalogue entry.
                        string desc = string.Empty;
                        if (!string.IsNullOrEmpty(joFailure.GetString("description")))
                        {
                            desc = joFailure.GetString("description");
                        }
                        error = new ErrorDetail((ErrorCode)code, desc);
                        // A QuotaNotEnough item ends the loop with the exception, so errors
                        // collected before it are neither returned nor raised.
                        if (error.Code == ErrorCode.QuotaNotEnough) throw new QuotaNotEnoughException();
                    }
                    lstResult.Add(error);
                }
                OnFailed(lstResult);
            }
            return lstResult;
        }

        protected void OnFailed(List<ErrorDetail> errors)
        {
            // The null check skips the call when no handler is attached.
            if (Failed != null)
            {
                Failed(this, new FailedEventArgs { Errors = errors });
            }
        }

        /// <summary>
        /// Sends a GET with the credential headers and the token's WaitHandle as syncEvent, then
        /// updates RemainedQuota from the response headers before returning the raw body text.
        /// </summary>
        protected string Get(string apiKey, string accessToken, string serveToken, string url, CancellationToken token)
        {
            PucnchlineHeader header = new PucnchlineHeader(apiKey, accessToken, serveToken);
            WebHeaderCollection responseHeader = null;
            string response = string.Empty;


            response = Http.Get(url, ref responseHeader, syncEvent: token.WaitHandle, requestHeaders: header.Header);

            PunchlineResponseHeader punchlineHeaders = new PunchlineResponseHeader(responseHeader);
            // The quota is refreshed for every request that completes through these helpers,
            // whatever the code in the JSON body.
            ProcessResponseHeader(punchlineHeaders);

            return response;
        }

        /// <summary>
        /// Turns the top-level fields of joBody into a form body of key=value pairs joined by
        /// '&amp;', in the order given by joBody.Keys, and posts it the same way Get sends its
        /// request.
        /// </summary>
        protected string Post(string apiKey, string accessToken, string serveToken, JsonObject joBody, string url, CancellationToken token)
        {
            PucnchlineHeader header = new PucnchlineHeader(apiKey, accessToken, serveToken);
            WebHeaderCollection responseHeader = null;
            string response = string.Empty;

            string postContent = string.Empty;
            string[] keys = joBody.Keys;
            for (int i = 0; i < keys.Length; i++)
            {
                string key = keys[i];
                string value = string.Empty;
                // Types are tested in this order, so a value that both IsInt and IsDouble accept
                // is sent as an integer; a value matching none of the checks still sends its key,
                // with an empty value.
                if (joBody.IsInt(key))
                {
                    value = joBody.GetInt(key).ToString();
                }
                else if (joBody.IsDouble(key))
                {
                    // The invariant culture keeps "." as the decimal separator on every locale.
                    value = joBody.GetDouble(key).ToString(CultureInfo.InvariantCulture);
                }
                else if (joBody.IsArray(key))
                {
                    // Arrays and objects are sent as their JSON text inside a single field.
                    value = joBody.GetArray(key).ToString();
                }
                else if (joBody.IsObject(key))
                {
                    value = joBody.GetObject(key).ToString();
                }
                else if (joBody.IsString(key))
                {
                    value = joBody.GetString(key);
                }
                // Only values are URL-encoded, not keys: {"id":5,"name":"a b"} gives
                // "&id=5&name=a+b" before the trim.
                postContent += string.Format("&{0}={1}", key, HttpUtility.UrlEncode(value));
            }
            // Removes the leading '&' of the first pair; an empty joBody leaves an empty body.
            postContent = postContent.TrimStart('&');
            response = Http.Post(url, postContent, ref responseHeader, syncEvent: token.WaitHandle, requestHeaders: header.Header);

            PunchlineResponseHeader punchlineHeaders = new PunchlineResponseHeader(responseHeader);
            ProcessResponseHeader(punchlineHeaders);

            return response;
        }


        internal void ProcessResponseHeader(PunchlineResponseHeader header)
        {
            // Only a header result code of 10000 updates the quota; any other code leaves the
            // previous value in place.
            if (header.ResultCode == 10000)
            {
                RemainedQuota = header.QuotaRemain;
            }
        }
    }
}
