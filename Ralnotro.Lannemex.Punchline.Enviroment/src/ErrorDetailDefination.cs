/*
 * Maps error codes to ready-made ErrorDetail records and resolves any code to one of them. Each
 * record carries a code, a category label in Reason, an English Message and a Chinese Description.
 * A static table is built once, when the class is first used. GetErrorDetail looks a code up in
 * that table and falls back to a shared unknown-error record on a miss. GetErrorDescription goes
 * through GetErrorDetail and returns only the Description text; all data lives in two static
 * fields whose declaration order matters for initialization.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.Enviroment;

namespace Ralnotro.Lannemex.Punchline.Enviroment
{
    /// <summary>
    /// All members are static, so callers reach them through the type name and never need an
    /// instance. The class itself is not static, so an instance could still be created, but it
    /// would hold no state of its own. Everything the class exposes comes from static field
    /// initializers, which run once, before the class is first used, in the order the fields are
    /// written. If any initializer throws, for example on a repeated key in the table, the type
    /// fails to initialize, and every later access to it throws as well.
    /// </summary>
    public  class ErrorDetailDefination
    {
        /// <summary>
        /// Fallback record returned whenever a lookup misses. It must stay declared above
        /// ErrorDetails, because static initializers run top to bottom and the table's first entry
        /// reads this field. If it were moved below, the table would store null under
        /// ErrorCode.UnknownError. ErrorDetail is a reference type, since GetErrorDetail assigns
        /// null to a variable of that type. So every miss hands back this one shared object, and a
        /// change to a property of a returned value would show up in every later miss.
        /// </summary>
        public static readonly ErrorDetail UnknownErrorDetail = new ErrorDetail {Code = ErrorCode.UnknownError, Reason = "未知错误", Message = "Unknown Error", Description = "未知错误"};

        /// <summary>
        /// Lookup table from code to detail, filled by a collection initializer that calls Add for
        /// each pair, so a repeated key throws during type initialization. Lookup uses the key, not
        /// the Code set inside each value. Most keys are integer literals cast to ErrorCode, so an
        /// entry is found only when the caller's value has that same underlying number. Marker
        /// lines such as //20101 only head groups whose keys share leading digits, and the written
        /// order does not affect lookup. readonly protects only the field reference, so other code
        /// can still add, replace or remove entries in this public dictionary, and such writes must
        /// not overlap reads on other threads.
        /// </summary>
        public static readonly Dictionary<ErrorCode, ErrorDetail> ErrorDetails = new Dictionary<ErrorCode, ErrorDetail>
            {
                {ErrorCode.UnknownError, UnknownErrorDetail},
                {(ErrorCode) 10000,  new ErrorDetail {Code=ErrorCode.OK,Reason="成功",Message="OK",Description="操作全部成功"}},
                {(ErrorCode) 10001,  new ErrorDetail {Code=ErrorCode.PartialSuccess,Reason="成功",Message="Partial success",Description="操作部分成功"}},
                {(ErrorCode) 10002,  new ErrorDetail {Code=ErrorCode.Failed,Reason="",Message="Failed",Description="操作全部失败"}},
//20101
                {(ErrorCode) 20101,  new ErrorDetail {Code=ErrorCode.ExcludeIpIsNull,Reason="",Message="Exclude ip is null",Description="缺少必要的参数-排除ip"}},				
                {(ErrorCode) 20102,  new ErrorDetail {Code=ErrorCode.ExcludeIpExceededMaxLimit,Reason="",Message="Exclude ip exceeded max limit",Description="排除ip数量太多"}},				
//20201
                {(ErrorCode) 20201,  new ErrorDetail {Code=ErrorCode.AccountBudgetIsNull,Reason="账户级错误",Message="account budget is null",Description="缺少必要的参数-账户预算"}},				
//20301
                {(ErrorCode) 20301,  new ErrorDetail {Code=ErrorCode.AccountBudgetChangeFrequently,Reason="账户级错误",Message="account budget change frequently",Description="更新频率过高"}},				
                {(ErrorCode) 20302,  new ErrorDetail {Code=ErrorCode.AccountBudgetIllegal,Reason="账户级错误",Message="account budget illegal",Description="账户预算格式不对"}},		
//20501
                {(ErrorCode) 20501,  new ErrorDetail {Code=ErrorCode.AccountBudgetBelowSystemMinimumSetting,Reason="账户级错误",Message="account Budget below system minimum setting",Description="账户预算值小于系统的最小限制（10）"}},				
//30101
                {(ErrorCode) 30101,  new ErrorDetail {Code=ErrorCode.CampaignNotExist,Reason="计划级错误",Message="campaign not exist",Description="计划ID不存在"}},				
//30201
                {(ErrorCode) 30201,  new ErrorDetail {Code=ErrorCode.CampaignNameIsNull,Reason="计划级错误",Message="campaign name is null",Description="缺少必要参数-计划名称"}},				
                {(ErrorCode) 30202,  new ErrorDetail {Code=ErrorCode.CampaignIdIsNull,Reason="计划级错误",Message="campaign id is null",Description="缺少必要参数-计划id"}},		
//30301
                {(ErrorCode) 30301,  new ErrorDetail {Code=ErrorCode.DuplicateCampaignName,Reason="计划级错误",Message="Duplicate campaign Name",Description="推广计划名称已存在，不允许重复"}},				
//30401
                {(ErrorCode) 30401,  new ErrorDetail {Code=ErrorCode.CampaignNameExceededTheMaxLength,Reason="计划级错误",Message="campaign name exceeded the max length",Description="推广计划名称太长"}},				
                {(ErrorCode) 30402,  new ErrorDetail {Code=ErrorCode.TooManyCampaignsInOneAccount,Reason="计划级错误",Message="Too many campaigns in one account",Description="推广账户的计划数量太多"}},		
//30501
                {(ErrorCode) 30501,  new ErrorDetail {Code=ErrorCode.CampaignBudgetBelowSystemMinimumSetting,Reason="计划级错误",Message="campaign Budget below system minimum setting",Description="计划预算小于系统的最小限制（10）"}},
                {(ErrorCode) 30503,  new ErrorDetail {Code=ErrorCode.CampaignBudgetIsValid,Reason="",Message="campaign Budget is valid",Description="计划预算参数无效"}},
//30601
                {(ErrorCode) 30601,  new ErrorDetail {Code=ErrorCode.InvalidValueForCampaignStatus,Reason="计划级错误",Message="Invalid value for campaign Status",Description="计划状态值错误，pause为暂停，enable为启用"}},				
                {(ErrorCode) 30602,  new ErrorDetail {Code=ErrorCode.InvalidRegionSettingForGeoTarget,Reason="计划级错误",Message="Invalid region setting for geo-target",Description="输入推广地域无效，请对照推广地域表"}},				
                {(ErrorCode) 30603,  new ErrorDetail {Code=ErrorCode.WrongFormatForScheduleSetting,Reason="计划级错误",Message="Wrong format for schedule setting",Description="计划推广时段格式错误"}},				
                {(ErrorCode) 30604,  new ErrorDetail {Code=ErrorCode.WrongStartDayOrEndDayForDateRange,Reason="计划级错误",Message="Wrong Start Day or End Day For Date Range",Description="计划推广开始日期大于结束日期"}},				
                {(ErrorCode) 30605,  new ErrorDetail {Code=ErrorCode.InvalidStartDateOrEndDate,Reason="计划级错误",Message="Invalid start date or end date",Description="计划推广开始/结束日期格式错误"}},				
//40101
                {(ErrorCode) 40101,  new ErrorDetail {Code=ErrorCode.GroupNotExist,Reason="推广组级错误",Message="group not exist",Description="组ID不存在"}},				
//40201
                {(ErrorCode) 40201,  new ErrorDetail {Code=ErrorCode.GroupNameIsNull,Reason="推广组级错误",Message="group name is null",Description="缺少必要参数-广告组名称"}},				
                {(ErrorCode) 40202,  new ErrorDetail {Code=ErrorCode.GroupDefaultPriceIsNull,Reason="推广组级错误",Message="group default price is null",Description="缺少必要参数-广告组默认出价"}},				
                {(ErrorCode) 40203,  new ErrorDetail {Code=ErrorCode.GroupIdIsNull,Reason="推广组级错误",Message="group id is null",Description="缺少必要参数-广告组id"}},		
//40301
                {(ErrorCode) 40301,  new ErrorDetail {Code=ErrorCode.DuplicateGroupName,Reason="推广组级错误",Message="Duplicate Group Name",Description="推广组名称已存在，不允许重复"}},				
                {(ErrorCode) 40302,  new ErrorDetail {Code=ErrorCode.NegativeKeywordConflictedWithExistingKeyword,Reason="推广组级错误",Message="Negative keyword conflicted with existing keyword",Description="否定关键词与关键词冲突"}},		
//40401
                {(ErrorCode) 40401,  new ErrorDetail {Code=ErrorCode.BiddingPriceExceededTheSystemMaxLimit,Reason="推广组级错误",Message="Bidding price exceeded the system max limit",Description="推广组默认价格太大，大于系统最大限制（999.99）"}},				
                {(ErrorCode) 40402,  new ErrorDetail {Code=ErrorCode.GroupNameExceededTheMaxLength,Reason="推广组级错误",Message="Group name exceeded the max length",Description="推广组名称太长"}},				
                {(ErrorCode) 40403,  new ErrorDetail {Code=ErrorCode.ExceededMaxLengthOfNegativeKeyword,Reason="推广组级错误",Message="Exceeded max length of negative keyword",Description="否定关键词太长，每个关键词不能超过40个字符，即20个汉字"}},				
                {(ErrorCode) 40404,  new ErrorDetail {Code=ErrorCode.TooManyGroupsInOneCampaign,Reason="推广组级错误",Message="Too many Groups in one campaign",Description="推广计划的推广组数量太多"}},				
                {(ErrorCode) 40405,  new ErrorDetail {Code=ErrorCode.NegativeKeywordNumbersExceededTheLimit,Reason="推广组级错误",Message="Negative Keyword numbers exceeded the limit",Description="否定关键词数过多，一种匹配模式不能超过100个"}},		
//40501
                {(ErrorCode) 40501,  new ErrorDetail {Code=ErrorCode.BiddingPriceBelowTheSystemMinLimit,Reason="推广组级错误",Message="Bidding price below the system min limit",Description="推广组默认价格小于系统最小限制（0.3）"}},				
//40601
                {(ErrorCode) 40601,  new ErrorDetail {Code=ErrorCode.InvalidValueForGroupStatus,Reason="推广组级错误",Message="Invalid value for group Status",Description="推广组状态值错误，pause为暂停，enable为启用"}},		
//50101
                {(ErrorCode) 50101,  new ErrorDetail {Code=ErrorCode.CreativeNotExist,Reason="创意级错误",Message="creative not exist",Description="创意ID不存在"}},				
//50201
                {(ErrorCode) 50201,  new ErrorDetail {Code=ErrorCode.GroupIdIsNull1,Reason="创意级错误",Message="group id is null",Description="缺少必要参数-广告组id"}},				
                {(ErrorCode) 50202,  new ErrorDetail {Code=ErrorCode.CreativeTitleIsNull,Reason="创意级错误",Message="creative title is null",Description="缺少必要参数-创意标题"}},				
                {(ErrorCode) 50203,  new ErrorDetail {Code=ErrorCode.CreativeDescriptionIsNull,Reason="创意级错误",Message="creative description is null",Description="缺少必要参数-创意描述"}},				
                {(ErrorCode) 50204,  new ErrorDetail {Code=ErrorCode.CreativeDestinationUrlIsNull,Reason="创意级错误",Message="creative destination url is null",Description="缺少必要参数-创意链接url"}},				
                {(ErrorCode) 50205,  new ErrorDetail {Code=ErrorCode.CreativeIdIsNull,Reason="创意级错误",Message="creative id is null",Description="缺少必要参数-创意id"}},				
                {(ErrorCode) 50206,  new ErrorDetail {Code=ErrorCode.CreativeIdlistIsNull,Reason="创意级错误",Message="creative idlist is null",Description="缺少必要参数-创意id列表"}},		
                {(ErrorCode) 50207,  new ErrorDetail {Code=ErrorCode.Ad_DisplayUrl为空,Reason="创意级错误",Message="creative display url is null",Description="缺少必要参数-创意显示url"}},
//50401
                {(ErrorCode) 50401,  new ErrorDetail {Code=ErrorCode.TooManyActionsInOneRequest,Reason="创意级错误",Message="Too Many actions in one request",Description="一次请求操作的创意太多（1000）"}},				
                {(ErrorCode) 50402,  new ErrorDetail {Code=ErrorCode.TheLengthOfDescriptionExceededTheLimit,Reason="创意级错误",Message="The length of description exceeded the limit",Description="创意描述过长"}},				
                {(ErrorCode) 50403,  new ErrorDetail {Code=ErrorCode.TitleLengthExceededTheLimit,Reason="创意级错误",Message="Title length exceeded the limit",Description="创意标题长度过长"}},				
                {(ErrorCode) 50404,  new ErrorDetail {Code=ErrorCode.DestinationUrlLengthExceededTheLimit,Reason="创意级错误",Message="Destination url length exceeded the limit",Description="创意链接url过长"}},				
                {(ErrorCode) 50405,  new ErrorDetail {Code=ErrorCode.DisplayUrlLengthExceededTheLimit,Reason="创意级错误",Message="Display url length exceeded the limit",Description="创意显示url过长"}},				
                {(ErrorCode) 50406,  new ErrorDetail {Code=ErrorCode.IdeaNumbersExceededTheSystemLimit,Reason="创意级错误",Message="Idea numbers exceeded the system limit",Description="推广组的创意数量太多"}},		
//50601
                {(ErrorCode) 50601,  new ErrorDetail {Code=ErrorCode.TheDomainOfDisplayURLDoesNotMatchTheDomainRegisteredOfThisAccount,Reason="创意级错误",Message="The domain of display URL does not match the domain registered of this account",Description="创意显示url与注册登记的url主域不符"}},				
                {(ErrorCode) 50602,  new ErrorDetail {Code=ErrorCode.TheDomainOfDestinationURLDoesNotMatchTheDomainRegisteredOfThisAccount,Reason="创意级错误",Message="The domain of destination URL does not match the domain registered of this account",Description="创意链接url与注册登记的url主域不符"}},				
                {(ErrorCode) 50603,  new ErrorDetail {Code=ErrorCode.TheFileTypeOfCreativeURLDoesNotSupport,Reason="创意级错误",Message="The file type of creative URL does not support",Description="创意链接url中的文件后缀不合法"}},				
                {(ErrorCode) 50604,  new ErrorDetail {Code=ErrorCode.IllegalDisplayUrl,Reason="创意级错误",Message="Illegal display url",Description="创意显示URL不符合格式要求"}},				
                {(ErrorCode) 50605,  new ErrorDetail {Code=ErrorCode.IllegalDestinationUrl,Reason="创意级错误",Message="Illegal destination url",Description="创意链接URL不符合格式要求"}},				
                {(ErrorCode) 50606,  new ErrorDetail {Code=ErrorCode.IncludedInvalidCharacter,Reason="创意级错误",Message="Included invalid character",Description="创意中包含非法字符"}},				
                {(ErrorCode) 50607,  new ErrorDetail {Code=ErrorCode.IncludedTrademark,Reason="创意级错误",Message="Included trademark",Description="创意中包含商标"}},				
                {(ErrorCode) 50608,  new ErrorDetail {Code=ErrorCode.IncludedCompetingWord,Reason="创意级错误",Message="Included competing word",Description="创意中包含竞品词"}},				
                {(ErrorCode) 50609,  new ErrorDetail {Code=ErrorCode.IncludedBlackword,Reason="创意级错误",Message="Included blackword",Description="创意中包含黑名单词"}},				
                {(ErrorCode) 50610,  new ErrorDetail {Code=ErrorCode.InvalidValueForCreativeStatus,Reason="创意级错误",Message="Invalid value for creative Status",Description="创意状态值错误，pause为暂停，enable为启用"}},		
//60101
                {(ErrorCode) 60101,  new ErrorDetail {Code=ErrorCode.KeywordNotExist,Reason="关键词级错误",Message="keyword not exist",Description="关键词ID不存在"}},				
//60201
                {(ErrorCode) 60201,  new ErrorDetail {Code=ErrorCode.KeywordIsNull,Reason="关键词级错误",Message="keyword is null",Description="缺少必要参数-关键词"}},				
                {(ErrorCode) 60202,  new ErrorDetail {Code=ErrorCode.KeywordIdIsNull,Reason="关键词级错误",Message="keyword id is null",Description="缺少必要参数-关键词id"}},				
                {(ErrorCode) 60203,  new ErrorDetail {Code=ErrorCode.KeywordIdlistIsNull,Reason="关键词级错误",Message="keyword idlist is null",Description="缺少必要参数-关键词id列表"}},		
//60304
                {(ErrorCode) 60304,  new ErrorDetail {Code=ErrorCode.DuplicateKeywordTheKeywordPassedInAlreadyExists,Reason="关键词级错误",Message="Duplicate Keyword, The Keyword passed in already exists",Description="关键词已存在，推广组内不能重复添加关键词"}},		
//60401
                {(ErrorCode) 60401,  new ErrorDetail {Code=ErrorCode.TooManyActionsInOneRequest1,Reason="关键词级错误",Message="Too Many actions in one request",Description="一次请求操作的关键词太多（1000）"}},				
                {(ErrorCode) 60402,  new ErrorDetail {Code=ErrorCode.TooManyResultsInOneRequest,Reason="关键词级错误",Message="Too Many results in one request",Description="一次请求的结果数太多"}},				
                {(ErrorCode) 60403,  new ErrorDetail {Code=ErrorCode.BiddingPriceExceededTheCampaignDailyBudgetOrAccountDailyBudget,Reason="关键词级错误",Message="Bidding price exceeded the campaign daily budget or account daily budget",Description="关键词出价太大，大于系统最大限制（999.99）"}},				
                {(ErrorCode) 60404,  new ErrorDetail {Code=ErrorCode.BiddingPriceExceededTheCampaignDailyBudgetOrAccountDailyBudget1,Reason="关键词级错误",Message="Bidding price exceeded the campaign daily budget or account daily budget",Description="关键词价格太大，大于推广计划的预算或者账户的每日预算"}},				
                {(ErrorCode) 60405,  new ErrorDetail {Code=ErrorCode.KeywordNumbersExceededTheSystemLimit,Reason="关键词级错误",Message="keyword numbers exceeded the system limit",Description="添加关键词数超过上限（5000）"}},				
                {(ErrorCode) 60406,  new ErrorDetail {Code=ErrorCode.ExceededMaxLengthOfKeyword,Reason="关键词级错误",Message="Exceeded max length of keyword",Description="关键词太长，每个关键词不能超过40个字符，即20个汉字"}},				
                {(ErrorCode) 60407,  new ErrorDetail {Code=ErrorCode.DestinationUrlLengthExceededTheLimit1,Reason="关键词级错误",Message="Destination url length exceeded the limit",Description="关键词链接url过长"}},		
//60501
                {(ErrorCode) 60501,  new ErrorDetail {Code=ErrorCode.BiddingPriceBelowTheSystemMinLimit1,Reason="关键词级错误",Message="Bidding price below the system min limit",Description="关键词出价小于系统最小限制（0.3）"}},				
                {(ErrorCode) 60502,  new ErrorDetail {Code=ErrorCode.KeywordBidIsBelowTheMinimumBidPrice,Reason="关键词级错误",Message="Keyword Bid is below the minimum bid price　",Description="关键词出价低于要求的最低起价"}},		
//60601
                {(ErrorCode) 60601,  new ErrorDetail {Code=ErrorCode.InvalidValueForKeywordStatus,Reason="关键词级错误",Message="Invalid value for keyword Status",Description="关键词状态值错误，pause为暂停，enable为启用"}},				
                {(ErrorCode) 60602,  new ErrorDetail {Code=ErrorCode.TheDomainOfDestinationURLDoesNotMatchTheDomainRegisteredOfThisAccount1,Reason="关键词级错误",Message="The domain of destination URL does not match the domain registered of this account",Description="关键词链接url与注册登记的url主域不符"}},				
                {(ErrorCode) 60603,  new ErrorDetail {Code=ErrorCode.TheFileTypeOfKeywordURLDoesNotSupport,Reason="关键词级错误",Message="The file type of keyword URL does not support",Description="关键词链接URL中的文件后缀不合法"}},				
                {(ErrorCode) 60604,  new ErrorDetail {Code=ErrorCode.IllegalDestinationUrl1,Reason="关键词级错误",Message="Illegal destination url",Description="关键词链接URL不符合格式要求"}},				
                {(ErrorCode) 60605,  new ErrorDetail {Code=ErrorCode.WordMatchIsIllegal,Reason="关键词级错误",Message="Word Match is illegal",Description="匹配模式错误，phrase为短语，exact为精确，broad为广泛"}},				
                {(ErrorCode) 60606,  new ErrorDetail {Code=ErrorCode.IncludedInvalidCharacter1,Reason="关键词级错误",Message="Included invalid character",Description="关键词中包含非法字符"}},				
                {(ErrorCode) 60607,  new ErrorDetail {Code=ErrorCode.IncludedTrademark1,Reason="关键词级错误",Message="Included trademark",Description="关键词中包含商标"}},				
                {(ErrorCode) 60608,  new ErrorDetail {Code=ErrorCode.IncludedCompetingWord1,Reason="关键词级错误",Message="Included competing word",Description="关键词中包含竞品词"}},				
                {(ErrorCode) 60609,  new ErrorDetail {Code=ErrorCode.IncludedBlackword1,Reason="关键词级错误",Message="Included blackword",Description="关键词中包含黑名单词"}},		
//70001
                {(ErrorCode) 70001,  new ErrorDetail {Code=ErrorCode.LoginTooManyTimes,Reason="系统错误",Message="login too many times",Description="登录次数太多"}},				
                {(ErrorCode) 70002,  new ErrorDetail {Code=ErrorCode.LoginFailed,Reason="系统错误",Message="login failed",Description="登录失败"}},		
//80101
                {(ErrorCode) 80101,  new ErrorDetail {Code=ErrorCode.WrongAdAccount,Reason="权限认证错误",Message="Wrong ad account",Description="广告账户不存在"}},				
                {(ErrorCode) 80102,  new ErrorDetail {Code=ErrorCode.InvalidAccessToken,Reason="权限认证错误",Message="Invalid access Token",Description="access Token不合法"}},				
                {(ErrorCode) 80103,  new ErrorDetail {Code=ErrorCode.InvalidApiKey,Reason="权限认证错误",Message="Invalid api key",Description="api key不合法"}},		
//80401
                {(ErrorCode) 80401,  new ErrorDetail {Code=ErrorCode.ExceededTheLimitOfRequests,Reason="权限认证错误",Message="Exceeded the limit of requests",Description="操作次数超出api授权每月配额"}},				
                {(ErrorCode) 80402,  new ErrorDetail {Code=ErrorCode.TooManyRequestsInOneSecond,Reason="权限认证错误",Message="Too many requests in one second",Description="请求太过频繁，等待30s后重试"}},		
//90001
                {(ErrorCode) 90001,  new ErrorDetail {Code=ErrorCode.UnknownServerError,Reason="系统错误",Message="Unknown server error",Description="未知服务器错误"}},				
                {(ErrorCode) 90002,  new ErrorDetail {Code=ErrorCode.ServiceTemporarilyUnavailable,Reason="系统错误",Message="Service temporarily unavailable",Description="系统繁忙"}},				
                {(ErrorCode) 90003,  new ErrorDetail {Code=ErrorCode.NoPermissionToAccessUserData,Reason="系统错误",Message="No permission to access user data",Description=""}},				
                {(ErrorCode) 90004,  new ErrorDetail {Code=ErrorCode.NoPermissionToAccessDataForThisReferer,Reason="系统错误",Message="No permission to access data for this referer",Description=""}},				
                {(ErrorCode) 90005,  new ErrorDetail {Code=ErrorCode.DBERROR,Reason="系统错误",Message="DB ERROR",Description="数据库错误"}},				
                {(ErrorCode) 90006,  new ErrorDetail {Code=ErrorCode.InvalidUsedCallIdParameter,Reason="系统错误",Message="Invalid/Used call_id parameter",Description=""}},				
                {(ErrorCode) 90007,  new ErrorDetail {Code=ErrorCode.IncorrectSignature,Reason="系统错误",Message="Incorrect signature",Description=""}},				
                {(ErrorCode) 90008,  new ErrorDetail {Code=ErrorCode.TooManyParameters,Reason="系统错误",Message="Too many parameters",Description=""}},				
                {(ErrorCode) 90009,  new ErrorDetail {Code=ErrorCode.UnsupportedSignatureMethod,Reason="系统错误",Message="Unsupported signature method",Description=""}},				
                {(ErrorCode) 90010,  new ErrorDetail {Code=ErrorCode.InvalidUserInfoField,Reason="系统错误",Message="Invalid user info field",Description=""}},				
                {(ErrorCode) 90011,  new ErrorDetail {Code=ErrorCode.InvalidUserId,Reason="系统错误",Message="Invalid user id",Description=""}},				
                {(ErrorCode) 90012,  new ErrorDetail {Code=ErrorCode.InvalidOrUsedTimestampParameter,Reason="系统错误",Message="Invalid/Used timestamp parameter",Description="请求时间戳错误"}},		
//90101
                {(ErrorCode) 90101,  new ErrorDetail {Code=ErrorCode.UnsupportedOpenapiMethod,Reason="系统错误",Message="Unsupported openapi method",Description="未知请求，请查看是否调用了错误的方法"}},
//90301
                {(ErrorCode) 90301,  new ErrorDetail {Code=ErrorCode.UnauthorizedClientIPAddress,Reason="系统错误",Message="Unauthorized client IP address",Description="请求来源IP非法（IP被封禁）"}},
//90401
                {(ErrorCode) 90401,  new ErrorDetail {Code=ErrorCode.NotEnoughQuotaIsAvailableToProcessThisCommand,Reason="系统错误",Message="Not enough quota is available to process this command",Description="配额不足"}},				
//90601
                {(ErrorCode) 90601,  new ErrorDetail {Code=ErrorCode.UnsupportedRequestType,Reason="系统错误",Message="Unsupported request type",Description="HTTP GET/POST方法选择错误"}},		
//100001
                {(ErrorCode) 100001,  new ErrorDetail {Code=ErrorCode.ColumnNumberNotMatch,Reason="",Message="column number not match",Description="上传的模板列数量不符"}},				
                {(ErrorCode) 100002,  new ErrorDetail {Code=ErrorCode.ContentTemplateError,Reason="",Message="template invalid",Description="上传的模板列格式不正确"}},		
                {(ErrorCode) 100003,  new ErrorDetail {Code=ErrorCode.BaiduReportImportFailed,Reason="导入失败",Message="report import failed",Description="导入的报告中有未能导入的数据"}},
//170001
                {(ErrorCode) 170001,  new ErrorDetail {Code=ErrorCode.InvalidCreativeID,Reason="",Message="creative invalid",Description="创意ID格式不正确"}},		
//140001
                {(ErrorCode) 140001,  new ErrorDetail {Code=ErrorCode.InvalidKeywordPrice,Reason="",Message="invalid keyword price",Description="关键字出价不合法"}},				
                {(ErrorCode) 140002,  new ErrorDetail {Code=ErrorCode.TooManyKeywordInOneGroup,Reason="",Message="invalid adgroup price",Description="分组内关键词数量过多，最多为5000个"}},		
//141001
                {(ErrorCode) 141001,  new ErrorDetail {Code=ErrorCode.InvalidCampaignStartDate,Reason="",Message="invalid campaign start date",Description="推广计划开始时间不合法"}},				
                {(ErrorCode) 141002,  new ErrorDetail {Code=ErrorCode.InvalidCampaignEndDate,Reason="",Message="invalid campaign end date",Description="推广计划结束时间不能早于开始时间"}},		
//150000
                {(ErrorCode) 150000,  new ErrorDetail {Code=ErrorCode.InvalidBelongedCamapign,Reason="",Message="invalid belonged campaign",Description="所属推广计划不合法"}},				
                {(ErrorCode) 150001,  new ErrorDetail {Code=ErrorCode.InvalidBelongedAdGroup,Reason="",Message="invalid belonged adgroup",Description="所属推广组不合法"}},		
//140011
                {(ErrorCode) 140011,  new ErrorDetail {Code=ErrorCode.InvalidAdGroupPrice,Reason="",Message="invalid adgroup price",Description="分组出价不合法"}},				
                {(ErrorCode) 160002,  new ErrorDetail {Code=ErrorCode.TooManyAdInOneGroup,Reason="",Message="invalid adgroup price",Description="分组内创意数量过多，最多为50个"}},		
//200001
                {(ErrorCode) 200001,  new ErrorDetail {Code=ErrorCode.ServerGenerateFileFailed,Reason="",Message="server generate file failed",Description="服务端生成文件失败"}},
            };

        /// <summary>
        /// Resolves a code to its detail record, returning UnknownErrorDetail instead of throwing
        /// for any code that is not a key in the table. Example: (ErrorCode)30101 is a key, so the
        /// result is the entry whose Message is "campaign not exist". (ErrorCode)30502 is not a
        /// key, because the campaign budget group jumps from 30501 to 30503, so that call yields
        /// the fallback. On a hit, the returned object is the same instance stored in the table,
        /// not a copy, so a write to one of its properties is seen by every later caller that looks
        /// up the same code.
        /// </summary>
        public static ErrorDetail GetErrorDetail(ErrorCode errorCode)
        {
            // The null start value carries no meaning of its own. TryGetValue always assigns its
            // out argument and sets it to the type's default on a miss, and the miss branch below
            // then overwrites that default with the fallback. The local uses the same identifier
            // as its type, so inside this method a bare ErrorDetail in an expression refers to
            // this variable. Renaming it changes nothing about the result.
            ErrorDetail ErrorDetail=null;
            // TryGetValue does a single hashed lookup and reports a miss through its bool result,
            // so no KeyNotFoundException is raised the way the dictionary indexer would raise one.
            // ErrorCode is an enum, so the key can never be null. Any value, including a cast
            // integer that matches no named member, is simply looked up and at worst misses. A
            // number written in the table with no matching enum member still works as a key,
            // because the cast only reinterprets the integer.
            if(!ErrorDetails.TryGetValue(errorCode,out ErrorDetail))
            {
                // Miss path: substitutes the shared fallback, so the caller still gets an object
                // whose Code, Reason, Message and Description it can read without a null check.
                // The fallback's Code is ErrorCode.UnknownError, not the code that was asked for.
                // A caller that needs to report or log the original code must therefore keep its
                // own copy of the argument, because it cannot be recovered from the returned
                // record.
                ErrorDetail = UnknownErrorDetail;
            }
            // Returns either the table entry or the fallback, and both are shared instances that
            // live for the life of the application domain. Two calls with the same known code
            // return the same object, so comparing results by reference tells whether two codes
            // map to one entry. Distinct keys always hold distinct objects here, even where the
            // text matches, as with 60403 and 60404, which share one Message.
            return ErrorDetail;
        }

        /// <summary>
        /// Shortcut for callers that need only the Chinese Description. Going through
        /// GetErrorDetail means an unknown code yields the fallback's Description instead of
        /// throwing. Several entries in the 900xx group, such as 90003, 90004 and 90007, store an
        /// empty literal as Description, so this method returns an empty string for them. The
        /// fallback text is used only when the key is absent, never when the stored text is blank.
        /// </summary>
        public static string GetErrorDescription(ErrorCode errorCode)
        {
            // Both paths in GetErrorDetail return an object built in this class's initializers, so
            // the result is non-null for every entry present at start-up. Only an entry replaced
            // elsewhere with a null value could make the next line throw NullReferenceException.
            // Nothing here guards against that case, because the table as written contains no null
            // values.
            ErrorDetail errorDetail = GetErrorDetail(errorCode);
            // Only Description leaves this method. The English Message, and Reason, which holds a
            // category label shared across a group such as all the 30xxx campaign entries, are
            // dropped. Some Reason values are empty, for example in the 100001 and 140001 groups,
            // which makes Description the more consistently filled field for display. Callers that
            // need the category or the English text must call GetErrorDetail instead and read
            // those fields themselves.
            return errorDetail.Description;
        }
    }
}
