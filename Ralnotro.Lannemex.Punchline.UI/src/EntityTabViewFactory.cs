/*
 * Maps each supported entity type to a new instance of its tab view. EntityTabDocumentProvider
 * pairs that view with the view model from EntityTabViewModelFactory for the same type.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using System;
    using Ralnotro.Lannemex.Punchline.Entities;

    /// <summary>
    /// 该类用于生成各类实体标签页视图的工厂类
    /// </summary>
    public static class EntityTabViewFactory
    {
        #region Static Methods
        /// <summary>
        /// 获得指定实体类型的标签页视图
        /// </summary>
        /// <param name="entityType">指定实体类型</param>
        /// <returns>返回指定实体类型的标签页视图</returns>
        public static EntityTabBaseView GetEntityTabView(EntityType entityType)
        {
            // A new view is created on every call, so each caller owns its instance and nothing is
            // cached.
            switch (entityType)
            {
                case EntityType.Account:
                    return new AccountTabView();
                case EntityType.Campaign:
                    return new CampaignTabView();
                case EntityType.AdGroup:
                    return new AdGroupTabView();
                case EntityType.Keyword:
                    return new KeywordTabView();
                case EntityType.Ad:
                    return new AdTabView();
                default:
                    // Any other entity type fails here rather than returning null.
                    throw new InvalidOperationException("不支持的类型!");
            }
        }
        #endregion
    }
}
