// Local stand-in of the remote advertising API, sign-in and update server, written from the client's calls.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;

namespace ApiServer
{
    /// <summary>
    /// Serves on http://127.0.0.1:port: /1.0/{service}/{action} (the API), /oauth2/authorize,
    /// /oauth2/access_token, /page/oauth2_succeed, /image.php (captcha), /files/{id}.csv (generated
    /// account files) and /update/... (update executable, change log). Accounts, campaigns, groups,
    /// keywords and creatives come from the data file and live in memory.
    /// </summary>
    public class ApiServer
    {
        private const string DATE_TIME = "yyyy-MM-dd HH:mm:ss";
        private static readonly string[] Kinds = { "campaign", "group", "creative", "keyword" };
        private static readonly Dictionary<string, string> ParentField = new Dictionary<string, string>
        {
            { "campaign", null }, { "group", "campaignId" }, { "creative", "groupId" }, { "keyword", "groupId" }
        };
        private static readonly Dictionary<string, string[]> Fields = new Dictionary<string, string[]>
        {
            { "campaign", new[] { "name", "budget", "region", "schedule", "startDate", "endDate", "status", "regionText", "scheduleText" } },
            { "group", new[] { "name", "price", "negativeWords", "exactNegativeWords", "status" } },
            { "creative", new[] { "title", "description1", "description2", "destinationUrl", "displayUrl", "status" } },
            { "keyword", new[] { "word", "matchType", "price", "destinationUrl", "status" } },
        };
        // The "xNotExist" code of each kind.
        private static readonly Dictionary<string, int> NotExist = new Dictionary<string, int>
        {
            { "campaign", 30101 }, { "group", 40101 }, { "creative", 50101 }, { "keyword", 60101 }
        };

        private readonly object sync = new object();
        private readonly JavaScriptSerializer json = new JavaScriptSerializer { MaxJsonLength = int.MaxValue };
        private readonly string dataFolder;
        private readonly List<Account> accounts = new List<Account>();
        private readonly Dictionary<long, Item> items = new Dictionary<long, Item>();
        private readonly Dictionary<string, Account> codes = new Dictionary<string, Account>();
        private readonly Dictionary<string, Account> tokens = new Dictionary<string, Account>();
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, object> update;
        private readonly Random random = new Random();
        private string captcha;
        private long nextId;
        private HttpListener listener;
        private Thread thread;

        public ApiServer(string dataFile)
        {
            dataFolder = Path.GetDirectoryName(Path.GetFullPath(dataFile));
            var data = (Dictionary<string, object>)json.DeserializeObject(File.ReadAllText(dataFile, Encoding.UTF8));
            update = Obj(data, "update");
            foreach (Dictionary<string, object> a in List(data, "accounts"))
            {
                var account = new Account
                {
                    Uid = Convert.ToInt64(a["uid"]), UserName = Str(a, "userName"), Password = Str(a, "password"),
                    Balance = Str(a, "balance") ?? "0", Budget = Str(a, "budget") ?? "0", AllowDomain = Str(a, "allowDomain"),
                    Quota = a.ContainsKey("quota") ? Convert.ToInt64(a["quota"]) : 10000,
                    ExcludeIp = List(a, "excludeIp").Select(Convert.ToString).ToList()
                };
                accounts.Add(account);
                Load(account, "campaign", account.Uid, List(a, "campaigns"));
            }
            nextId = items.Count == 0 ? 1 : items.Keys.Max() + 1;
        }

        public int Port { get; private set; }

        public string BaseAddress
        {
            get { return "http://127.0.0.1:" + Port; }
        }

        public void Start(int port)
        {
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add(BaseAddress + "/");
            listener.Start();
            thread = new Thread(Listen) { IsBackground = true, Name = "ApiServer" };
            thread.Start();
        }

        public void Stop()
        {
            listener.Stop();
            listener.Close();
        }

        /// <summary>
        /// The stored fields of an entity of the given kind ("campaign", "group", "creative",
        /// "keyword") with its id and parent id, or null when it is not (or no longer) stored.
        /// </summary>
        public IDictionary<string, object> Find(string kind, long id)
        {
            lock (sync)
            {
                Item item;
                return items.TryGetValue(id, out item) && item.Kind == kind ? ToJson(item) : null;
            }
        }

        #region Loading
        private void Load(Account account, string kind, long parentId, IEnumerable<object> list)
        {
            foreach (Dictionary<string, object> e in list)
            {
                var item = new Item { Id = Convert.ToInt64(e["id"]), Kind = kind, ParentId = parentId, Account = account };
                foreach (var field in Fields[kind]) item.Fields[field] = Str(e, field);
                item.Created = e.ContainsKey("createTime") ? DateTime.Parse(Str(e, "createTime")) : DateTime.Now;
                item.Updated = e.ContainsKey("updateTime") ? DateTime.Parse(Str(e, "updateTime")) : item.Created;
                items.Add(item.Id, item);
                if (kind == "campaign") Load(account, "group", item.Id, List(e, "groups"));
                if (kind == "group")
                {
                    Load(account, "keyword", item.Id, List(e, "keywords"));
                    Load(account, "creative", item.Id, List(e, "creatives"));
                }
            }
        }
        #endregion

        #region Dispatch
        private void Listen()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                NameValueCollection query = HttpUtility.ParseQueryString(context.Request.Url.Query, Encoding.UTF8);
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                NameValueCollection form = HttpUtility.ParseQueryString(body, Encoding.UTF8);
                lock (sync)
                {
                    if (path.StartsWith("/1.0/"))
                    {
                        Api(context, path.Substring(5), query, form);
                    }
                    else if (path == "/oauth2/authorize")
                    {
                        Authorize(context, query, form);
                    }
                    else if (path == "/oauth2/access_token")
                    {
                        AccessToken(response, query);
                    }
                    else if (path == "/page/oauth2_succeed")
                    {
                        Write(response, 200, "text/html", Encoding.UTF8.GetBytes("<html><body>授权成功</body></html>"));
                    }
                    else if (path == "/image.php")
                    {
                        captcha = random.Next(1000, 10000).ToString();
                        Write(response, 200, "image/bmp", CaptchaImage(captcha));
                    }
                    else if (path.StartsWith("/files/") && files.ContainsKey(Path.GetFileNameWithoutExtension(path)))
                    {
                        Write(response, 200, "text/csv", files[Path.GetFileNameWithoutExtension(path)]);
                    }
                    else if (path.StartsWith("/update/") && update != null)
                    {
                        Update(context, path);
                    }
                    else
                    {
                        Write(response, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
                    }
                }
            }
            catch (Exception ex)
            {
                try
                {
                    Write(response, 500, "text/plain", Encoding.UTF8.GetBytes(ex.ToString()));
                }
                catch (Exception)
                {
                }
            }
        }

        private static void Write(HttpListenerResponse response, int status, string contentType, byte[] body)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
        #endregion

        #region Sign-in
        /// <summary>
        /// GET shows the sign-in form of the browser flow; POST checks user name and password and
        /// redirects to /page/oauth2_succeed?code=... A refused sign-in stays on this address with no
        /// code. After three refusals in a row the account also needs the last captcha shown.
        /// </summary>
        private void Authorize(HttpListenerContext context, NameValueCollection query, NameValueCollection form)
        {
            var response = context.Response;
            if (context.Request.HttpMethod != "POST")
            {
                string page = string.Format("<html><body><form method=\"post\" action=\"{0}\"><input name=\"username\"/><input name=\"password\" type=\"password\"/><input type=\"submit\"/></form></body></html>",
                    HttpUtility.HtmlAttributeEncode(context.Request.Url.PathAndQuery));
                Write(response, 200, "text/html", Encoding.UTF8.GetBytes(page));
                return;
            }
            var account = accounts.FirstOrDefault(a => a.UserName == form["username"]);
            bool captchaOk = account == null || account.FailedSignIns < 3 || (captcha != null && form["captcha"] == captcha);
            if (account == null || account.Password != form["password"] || !captchaOk)
            {
                if (account != null) account.FailedSignIns++;
                Write(response, 200, "text/html", Encoding.UTF8.GetBytes("<html><body>用户名或密码错误</body></html>"));
                return;
            }
            account.FailedSignIns = 0;
            string code = Guid.NewGuid().ToString("N");
            codes[code] = account;
            response.Redirect(BaseAddress + "/page/oauth2_succeed?code=" + code);
            response.Close();
        }

        private void AccessToken(HttpListenerResponse response, NameValueCollection query)
        {
            Account account;
            string code = query["code"] ?? string.Empty;
            if (query["grant_type"] != "authorization_code" || !codes.TryGetValue(code, out account))
            {
                WriteJson(response, 400, new Dictionary<string, object> { { "error", "invalid_grant" } });
                return;
            }
            codes.Remove(code);
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = account;
            WriteJson(response, 200, new Dictionary<string, object>
            {
                { "access_token", token }, { "expires_in", 86400 }, { "scope", "basic" }, { "refresh_token", Guid.NewGuid().ToString("N") }
            });
        }

        /// <summary>
        /// A 24-bit BMP showing the digits of text, 4 pixels to a font dot.
        /// </summary>
        private static byte[] CaptchaImage(string text)
        {
            string[] font = { "111101101101111", "010110010010111", "111001111100111", "111001111001111", "101101111001001",
                              "111100111001111", "111100111101111", "111001001001001", "111101111101111", "111101111001111" };
            const int dot = 4;
            int width = (text.Length * 4 + 1) * dot, height = 7 * dot, stride = (width * 3 + 3) / 4 * 4;
            var pixels = new byte[stride * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int cx = x / dot - 1, cy = y / dot - 1, digit = cx / 4, col = cx % 4;
                    bool on = cx >= 0 && cy >= 0 && cy < 5 && col < 3 && digit < text.Length && font[text[digit] - '0'][cy * 3 + col] == '1';
                    byte v = on ? (byte)0 : (byte)255;
                    int at = (height - 1 - y) * stride + x * 3;
                    pixels[at] = pixels[at + 1] = pixels[at + 2] = v;
                }
            }
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write((byte)'B'); w.Write((byte)'M'); w.Write(54 + pixels.Length); w.Write(0); w.Write(54);
            w.Write(40); w.Write(width); w.Write(height); w.Write((short)1); w.Write((short)24); w.Write(0);
            w.Write(pixels.Length); w.Write(2835); w.Write(2835); w.Write(0); w.Write(0);
            w.Write(pixels);
            return ms.ToArray();
        }
        #endregion

        #region API
        private void Api(HttpListenerContext context, string path, NameValueCollection query, NameValueCollection form)
        {
            var response = context.Response;
            Account account;
            string accessToken = context.Request.Headers["accessToken"];
            if (accessToken == null || !tokens.TryGetValue(accessToken, out account))
            {
                Reply(response, 80102, null, Error(80102, "invalid access token"));
                return;
            }
            if (account.Quota < 1)
            {
                Reply(response, 90401, account, Error(90401, "quota not enough"));
                return;
            }
            account.Quota--;
            var p = new NameValueCollection(query);
            p.Add(form);
            string[] parts = path.Split('/');
            string service = parts[0], action = parts.Length > 1 ? parts[1] : string.Empty;
            string kind = service == "account" || service == "tool" ? null : service;
            if (kind != null && !Fields.ContainsKey(kind))
            {
                Reply(response, 90101, account, Error(90101, "unsupported method " + path));
                return;
            }
            Dictionary<string, object> result;
            switch (service + "/" + action)
            {
                case "account/getInfo":
                    result = new Dictionary<string, object>
                    {
                        { "uid", account.Uid }, { "userName", account.UserName }, { "balance", account.Balance },
                        { "budget", account.Budget }, { "allowDomain", account.AllowDomain ?? string.Empty }
                    };
                    break;
                case "account/getCampaignIdList":
                    result = new Dictionary<string, object> { { "campaignIdList", Children(account, "campaign", account.Uid).Select(i => i.Id).ToArray() } };
                    break;
                case "account/getExcludeIp":
                    result = new Dictionary<string, object> { { "excludeIpList", account.ExcludeIp.ToArray() } };
                    break;
                case "account/updateExcludeIp":
                    account.ExcludeIp = IdsOrStrings(p["excludeIpList"]).Select(Convert.ToString).ToList();
                    result = new Dictionary<string, object> { { "affectedRecords", account.ExcludeIp.Count } };
                    break;
                case "account/updateBudget":
                    result = UpdateBudget(account, p["budget"]);
                    break;
                case "account/getAllObjects":
                    result = GenerateFile(account, p["idList"]);
                    break;
                case "account/getFileState":
                    result = FileState(p["fileId"]);
                    break;
                case "tool/checkUpdate":
                    result = new Dictionary<string, object> { { "appid", Str(update, "appid") ?? string.Empty }, { "url", BaseAddress + "/update/" } };
                    break;
                default:
                    result = kind == null ? null : Entities(account, kind, action, p);
                    break;
            }
            if (result == null)
            {
                Reply(response, 90101, account, Error(90101, "unsupported method " + path));
                return;
            }
            Reply(response, 10000, account, result);
        }

        private Dictionary<string, object> Entities(Account account, string kind, string action, NameValueCollection p)
        {
            var result = new Dictionary<string, object>();
            var failures = new List<object>();
            string listName = kind + "List";
            switch (action)
            {
                case "getIdListByCampaignId":
                case "getIdListByGroupId":
                    {
                        DateTime from = p["fromTime"] == null ? DateTime.MinValue : DateTime.Parse(p["fromTime"]);
                        long parent = Convert.ToInt64(p[action == "getIdListByCampaignId" ? "campaignId" : "groupId"]);
                        var ids = Children(account, kind, parent)
                            .Where(i => (p["status"] == null || i.Fields["status"] == p["status"]) && (p["matchType"] == null || i.Fields["matchType"] == p["matchType"]) && i.Updated >= from)
                            .Select(i => i.Id).ToArray();
                        result[kind + "IdList"] = ids;
                        break;
                    }
                case "getInfoByIdList":
                case "getStatusByIdList":
                    {
                        var found = IdsOrStrings(p["idList"]).Select(id => Own(account, kind, Convert.ToInt64(id))).Where(i => i != null).ToList();
                        result[listName] = found.Select(i => action == "getInfoByIdList" ? ToJson(i) : new Dictionary<string, object> { { "id", i.Id }, { "status", i.Fields["status"] } }).ToArray();
                        // Creatives and keywords carry these at the top level too, where the client reads them.
                        if (found.Count > 0 && action == "getInfoByIdList")
                        {
                            var first = ToJson(found[0]);
                            foreach (var key in new[] { "campaignId", "createTime", "updateTime" })
                                if (first.ContainsKey(key)) result[key] = first[key];
                        }
                        break;
                    }
                case "add":
                    if (kind == "keyword")
                    {
                        AddKeywords(account, Convert.ToInt64(p["groupId"]), p["keywords"], result, failures);
                    }
                    else
                    {
                        result["id"] = Save(account, kind, null, p, "", failures);
                    }
                    break;
                case "bulkAdd":
                    {
                        var ids = new List<long>();
                        int index = 0;
                        foreach (Dictionary<string, object> g in IdsOrStrings(p["groups"]))
                        {
                            var values = new NameValueCollection { { "campaignId", p["campaignId"] } };
                            foreach (var pair in g) values[pair.Key] = pair.Value is string ? (string)pair.Value : json.Serialize(pair.Value);
                            ids.Add(Save(account, kind, null, values, "_param.groups." + index++ + ": ", failures));
                        }
                        result["groupsIdList"] = ids.ToArray();
                        break;
                    }
                case "update":
                    {
                        Item item = Own(account, kind, Convert.ToInt64(p["id"]));
                        if (item == null)
                        {
                            failures.Add(Failure(NotExist[kind], kind + " not exist: " + p["id"]));
                            result["id"] = 0;
                        }
                        else
                        {
                            result["id"] = Save(account, kind, item, p, "", failures);
                        }
                        break;
                    }
                case "updateByIdList":
                    {
                        int count = 0;
                        foreach (var id in IdsOrStrings(p["idList"]))
                        {
                            Item item = Own(account, kind, Convert.ToInt64(id));
                            if (item == null)
                            {
                                failures.Add(Failure(NotExist[kind], kind + " not exist: " + id));
                                continue;
                            }
                            if (p["status"] != null) item.Fields["status"] = p["status"];
                            item.Updated = DateTime.Now;
                            count++;
                        }
                        result["effectedRecords"] = count;
                        break;
                    }
                case "deleteById":
                case "deleteByIdList":
                    {
                        int count = 0;
                        var ids = action == "deleteById" ? new object[] { p["id"] } : IdsOrStrings(p["idList"]);
                        foreach (var id in ids)
                        {
                            Item item = Own(account, kind, Convert.ToInt64(id));
                            if (item == null)
                            {
                                failures.Add(Failure(NotExist[kind], kind + " not exist: " + id));
                                continue;
                            }
                            Remove(item);
                            count++;
                        }
                        result["effectedRecords"] = count;
                        break;
                    }
                default:
                    return null;
            }
            if (failures.Count > 0) result["failures"] = failures.ToArray();
            return result;
        }

        /// <summary>
        /// keywords = {"phrase":[{"word","price","url"}],"exact":[...],"broad":[...]}; the ids come
        /// back in that order, 0 for a rejected keyword, whose failure names
        /// "_param.keywords.{matchType}.{index}".
        /// </summary>
        private void AddKeywords(Account account, long groupId, string keywords, Dictionary<string, object> result, List<object> failures)
        {
            var ids = new List<long>();
            var byType = keywords == null ? new Dictionary<string, object>() : (Dictionary<string, object>)json.DeserializeObject(keywords);
            foreach (var type in byType)
            {
                int index = 0;
                foreach (Dictionary<string, object> k in (object[])type.Value)
                {
                    var values = new NameValueCollection
                    {
                        { "groupId", groupId.ToString() }, { "word", Str(k, "word") }, { "matchType", type.Key },
                        { "price", Str(k, "price") }, { "destinationUrl", Str(k, "url") }, { "status", "enable" }
                    };
                    ids.Add(Save(account, "keyword", null, values, string.Format("_param.keywords.{0}.{1}: ", type.Key, index++), failures));
                }
            }
            result["keywordIdList"] = ids.ToArray();
        }

        /// <summary>
        /// Adds (item null) or updates one entity from the request fields after checking them; a
        /// rejected one gives 0 and a failure whose description starts with position.
        /// </summary>
        private long Save(Account account, string kind, Item item, NameValueCollection p, string position, List<object> failures)
        {
            var values = new Dictionary<string, string>();
            foreach (var field in Fields[kind])
            {
                string value = p[field];
                if (value == null && kind == "keyword" && field == "destinationUrl") value = p["url"];
                if (value != null) values[field] = value;
            }
            if (kind == "creative" && values.ContainsKey("description1") && values["description1"].Contains("^"))
            {
                string[] descriptions = values["description1"].Split(new[] { '^' }, 2);
                values["description1"] = descriptions[0];
                values["description2"] = descriptions[1];
            }
            if (kind == "group" && values.ContainsKey("negativeWords") && values["negativeWords"].StartsWith("{"))
            {
                var negatives = (Dictionary<string, object>)json.DeserializeObject(values["negativeWords"]);
                values["negativeWords"] = string.Join(",", List(negatives, "phrase"));
                values["exactNegativeWords"] = string.Join(",", List(negatives, "exact"));
            }
            string parentField = ParentField[kind];
            long parentId = item != null ? item.ParentId : parentField == null ? account.Uid : Convert.ToInt64(p[parentField]);
            Func<string, string> get = f => values.ContainsKey(f) ? values[f] : item != null ? item.Fields[f] : null;
            string name = kind == "creative" ? null : get(kind == "keyword" ? "word" : "name");
            string parentKind = kind == "group" ? "campaign" : "group";
            decimal price;

            int code = 0;
            if (parentField != null && Own(account, parentKind, parentId) == null) code = NotExist[parentKind];
            else if (kind != "creative" && string.IsNullOrEmpty(name)) code = kind == "campaign" ? 30201 : kind == "group" ? 40201 : 60201;
            else if (name != null && Children(account, kind, parentId).Any(i => i != item && i.Fields[kind == "keyword" ? "word" : "name"] == name && (kind != "keyword" || i.Fields["matchType"] == get("matchType"))))
                code = kind == "campaign" ? 30301 : kind == "group" ? 40301 : 60304;
            else if (kind == "creative" && string.IsNullOrEmpty(get("title"))) code = 50202;
            else if (kind == "creative" && string.IsNullOrEmpty(get("description1"))) code = 50203;
            else if (kind == "creative" && string.IsNullOrEmpty(get("destinationUrl"))) code = 50204;
            else if (kind == "group" && (!decimal.TryParse(get("price"), out price) || price <= 0)) code = 40202;
            else if (kind == "keyword" && get("price") != null && get("price") != "" && (!decimal.TryParse(get("price"), out price) || price <= 0)) code = 60501;
            else if (kind == "keyword" && !new[] { "exact", "phrase", "broad" }.Contains(get("matchType"))) code = 60605;
            else if (values.ContainsKey("status") && !new[] { "enable", "pause" }.Contains(values["status"])) code = kind == "campaign" ? 30601 : kind == "group" ? 40601 : kind == "creative" ? 50610 : 60601;
            if (code != 0)
            {
                failures.Add(Failure(code, position + kind + " rejected (" + code + ")"));
                return 0;
            }

            if (item == null)
            {
                item = new Item { Id = nextId++, Kind = kind, ParentId = parentId, Account = account, Created = DateTime.Now };
                foreach (var field in Fields[kind]) item.Fields[field] = null;
                if (!values.ContainsKey("status")) values["status"] = "enable";
                items.Add(item.Id, item);
            }
            foreach (var pair in values) item.Fields[pair.Key] = pair.Value;
            item.Updated = DateTime.Now;
            return item.Id;
        }

        private Dictionary<string, object> UpdateBudget(Account account, string budget)
        {
            double value;
            if (string.IsNullOrEmpty(budget)) return Error(20201, "account budget is null");
            if (!double.TryParse(budget.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) || value < 0)
                return Error(20302, "account budget illegal");
            account.Budget = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return new Dictionary<string, object> { { "affectedRecords", 1 } };
        }

        private void Remove(Item item)
        {
            foreach (var child in items.Values.Where(i => i.ParentId == item.Id && i.Kind != "campaign").ToList()) Remove(child);
            items.Remove(item.Id);
        }

        private IEnumerable<Item> Children(Account account, string kind, long parentId)
        {
            return items.Values.Where(i => i.Kind == kind && i.Account == account && i.ParentId == parentId).OrderBy(i => i.Id);
        }

        private Item Own(Account account, string kind, long id)
        {
            Item item;
            return items.TryGetValue(id, out item) && item.Kind == kind && item.Account == account ? item : null;
        }

        private Dictionary<string, object> ToJson(Item item)
        {
            var result = new Dictionary<string, object> { { "id", item.Id } };
            if (ParentField[item.Kind] != null) result[ParentField[item.Kind]] = item.ParentId;
            if (item.Kind == "creative" || item.Kind == "keyword") result["campaignId"] = items[item.ParentId].ParentId;
            foreach (var field in Fields[item.Kind])
            {
                if (!field.EndsWith("Text")) result[field] = item.Fields[field] ?? string.Empty;
            }
            result["createTime"] = item.Created.ToString(DATE_TIME);
            result["updateTime"] = item.Updated.ToString(DATE_TIME);
            return result;
        }

        /// <summary>
        /// Answers with the quota headers; resultCode 10000 means the call was counted.
        /// </summary>
        private void Reply(HttpListenerResponse response, int resultCode, Account account, Dictionary<string, object> body)
        {
            response.Headers["resultCode"] = resultCode.ToString();
            response.Headers["quotaCost"] = resultCode == 10000 ? "1" : "0";
            response.Headers["quotaRemain"] = account == null ? "0" : account.Quota.ToString();
            if (!body.ContainsKey("code")) body["code"] = 0;
            WriteJson(response, 200, body);
        }

        private void WriteJson(HttpListenerResponse response, int status, Dictionary<string, object> body)
        {
            Write(response, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json.Serialize(body)));
        }

        private static Dictionary<string, object> Error(int code, string message)
        {
            return new Dictionary<string, object> { { "code", code }, { "message", message } };
        }

        private static Dictionary<string, object> Failure(int code, string description)
        {
            return new Dictionary<string, object> { { "code", code }, { "description", description } };
        }

        private object[] IdsOrStrings(string jsonArray)
        {
            return string.IsNullOrEmpty(jsonArray) ? new object[0] : (object[])json.DeserializeObject(jsonArray);
        }
        #endregion

        #region Account file
        private static readonly string[] Columns =
        {
            "ID", "推广计划名称", "推广计划状态", "推广计划每日预算", "推广计划推广地域", "推广计划推广时段", "推广计划开始时间", "推广计划结束时间",
            "推广组名称", "推广组状态", "推广组出价", "否定关键词", "关键词", "关键词状态", "关键词匹配模式", "关键词出价",
            "创意标题", "创意描述", "链接网址", "显示网址", "创意状态", "创建时间", "修改时间"
        };
        private static readonly Dictionary<string, string> StatusText = new Dictionary<string, string>
        {
            { "enable", "启用" }, { "pause", "暂停" }, { "pending", "待审核" }, { "reject", "审核不通过" }
        };
        private static readonly Dictionary<string, string> MatchTypeText = new Dictionary<string, string>
        {
            { "exact", "精确" }, { "phrase", "短语" }, { "broad", "广泛" }
        };

        /// <summary>
        /// Writes the account's (or the listed campaigns') objects as a GB2312 CSV file, parents
        /// before children, one row per negative word (ID 0: a row with the group's ID is read as
        /// the group), and returns its fileId.
        /// </summary>
        private Dictionary<string, object> GenerateFile(Account account, string idList)
        {
            var only = new HashSet<long>(IdsOrStrings(idList).Select(Convert.ToInt64));
            var sb = new StringBuilder();
            sb.AppendLine(string.Join(",", Columns));
            foreach (var c in Children(account, "campaign", account.Uid).Where(c => only.Count == 0 || only.Contains(c.Id)))
            {
                var f = c.Fields;
                Row(sb, c, new Dictionary<string, string>
                {
                    { "推广计划名称", f["name"] }, { "推广计划状态", StatusText[f["status"]] }, { "推广计划每日预算", string.IsNullOrEmpty(f["budget"]) ? "0" : f["budget"] },
                    { "推广计划推广地域", f["regionText"] }, { "推广计划推广时段", f["scheduleText"] }, { "推广计划开始时间", f["startDate"] }, { "推广计划结束时间", f["endDate"] }
                });
                foreach (var g in Children(account, "group", c.Id))
                {
                    var groupColumns = new Dictionary<string, string> { { "推广计划名称", f["name"] }, { "推广组名称", g.Fields["name"] } };
                    Row(sb, g, new Dictionary<string, string>(groupColumns) { { "推广组状态", StatusText[g.Fields["status"]] }, { "推广组出价", g.Fields["price"] } });
                    foreach (var type in new[] { "negativeWords", "exactNegativeWords" })
                    {
                        foreach (var word in (g.Fields[type] ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                            Row(sb, g, new Dictionary<string, string>(groupColumns) { { "ID", "0" }, { "否定关键词", word }, { "关键词匹配模式", type == "negativeWords" ? "短语" : "精确" } });
                    }
                    foreach (var k in Children(account, "keyword", g.Id))
                    {
                        Row(sb, k, new Dictionary<string, string>(groupColumns)
                        {
                            { "关键词", k.Fields["word"] }, { "关键词状态", StatusText[k.Fields["status"]] }, { "关键词匹配模式", MatchTypeText[k.Fields["matchType"]] },
                            { "关键词出价", string.IsNullOrEmpty(k.Fields["price"]) ? g.Fields["price"] : k.Fields["price"] }, { "链接网址", k.Fields["destinationUrl"] }
                        });
                    }
                    foreach (var a in Children(account, "creative", g.Id))
                    {
                        Row(sb, a, new Dictionary<string, string>(groupColumns)
                        {
                            { "创意标题", a.Fields["title"] }, { "创意描述", a.Fields["description1"] + (string.IsNullOrEmpty(a.Fields["description2"]) ? "" : "^" + a.Fields["description2"]) },
                            { "链接网址", a.Fields["destinationUrl"] }, { "显示网址", a.Fields["displayUrl"] }, { "创意状态", StatusText[a.Fields["status"]] }
                        });
                    }
                }
            }
            string fileId = (files.Count + 1).ToString();
            files[fileId] = Encoding.GetEncoding("GB2312").GetBytes(sb.ToString());
            return new Dictionary<string, object> { { "fileId", fileId } };
        }

        private static void Row(StringBuilder sb, Item item, Dictionary<string, string> values)
        {
            if (!values.ContainsKey("ID")) values["ID"] = item.Id.ToString();
            values["创建时间"] = item.Created.ToString(DATE_TIME);
            values["修改时间"] = item.Updated.ToString(DATE_TIME);
            sb.AppendLine(string.Join(",", Columns.Select(c =>
            {
                string v = values.ContainsKey(c) ? values[c] ?? string.Empty : string.Empty;
                return v.IndexOfAny(new[] { ',', '"', '\n' }) >= 0 ? "\"" + v.Replace("\"", "\"\"") + "\"" : v;
            })));
        }

        private Dictionary<string, object> FileState(string fileId)
        {
            if (fileId == null || !files.ContainsKey(fileId)) return new Dictionary<string, object> { { "isGenerated", "failed" } };
            string md5;
            using (var hash = System.Security.Cryptography.MD5.Create())
            {
                md5 = string.Concat(hash.ComputeHash(files[fileId]).Select(b => b.ToString("x2")));
            }
            return new Dictionary<string, object> { { "isGenerated", "success" }, { "filePath", BaseAddress + "/files/" + fileId + ".csv" }, { "fileMd5", md5 } };
        }
        #endregion

        #region Update
        /// <summary>
        /// /update/*.exe gives the executable named by update.exe in the data file (relative to
        /// it), honouring "Range: bytes=n-"; any other /update/ address gives update.changeLog.
        /// </summary>
        private void Update(HttpListenerContext context, string path)
        {
            var response = context.Response;
            if (!path.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
            {
                Write(response, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(Str(update, "changeLog") ?? string.Empty));
                return;
            }
            string exe = Str(update, "exe") == null ? null : Path.Combine(dataFolder, Str(update, "exe"));
            if (exe == null || !File.Exists(exe))
            {
                Write(response, 404, "text/plain", Encoding.UTF8.GetBytes("no update executable"));
                return;
            }
            byte[] bytes = File.ReadAllBytes(exe);
            string range = context.Request.Headers["Range"];
            long from = 0;
            if (range != null && range.StartsWith("bytes=") && long.TryParse(range.Substring(6).TrimEnd('-'), out from) && from < bytes.Length)
            {
                response.AddHeader("Content-Range", string.Format("bytes {0}-{1}/{2}", from, bytes.Length - 1, bytes.Length));
                Write(response, 206, "application/octet-stream", bytes.Skip((int)from).ToArray());
                return;
            }
            Write(response, 200, "application/octet-stream", bytes);
        }
        #endregion

        #region Data helpers
        private static string Str(Dictionary<string, object> d, string key)
        {
            return d == null || !d.ContainsKey(key) || d[key] == null ? null : Convert.ToString(d[key], System.Globalization.CultureInfo.InvariantCulture);
        }

        private static IEnumerable<object> List(Dictionary<string, object> d, string key)
        {
            return d != null && d.ContainsKey(key) && d[key] is object[] ? (object[])d[key] : new object[0];
        }

        private static Dictionary<string, object> Obj(Dictionary<string, object> d, string key)
        {
            return d.ContainsKey(key) ? d[key] as Dictionary<string, object> : null;
        }

        private class Account
        {
            public long Uid;
            public string UserName, Password, Balance, Budget, AllowDomain;
            public long Quota;
            public int FailedSignIns;
            public List<string> ExcludeIp;
        }

        private class Item
        {
            public long Id, ParentId;
            public string Kind;
            public Account Account;
            public DateTime Created, Updated;
            public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
        }
        #endregion
    }
}
