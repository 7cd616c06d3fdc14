/*
 * Lets AccessTokenUtility read and record whether a view model's token is cached.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 需要访问令牌的视图模型：AccessTokenUtility在令牌未缓存时提示输入，并记录结果。
    /// </summary>
    public interface ICanRefreshAccessToken
    {
        bool IsAccessTokenCached { get; set; }
    }
}
