/*
 * Maps each supported entity type to a new instance of its tab view model. It covers the same five
 * types as EntityTabViewFactory, so every view built there finds a matching data context.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using System;
    using Ralnotro.Lannemex.Punchline.Entities;

    /// <summary>
    /// 该类用于实例化视图模型的工厂类
    /// </summary>
    public static class EntityTabViewModelFactory
    {
        #region Static Methods
        /// <summary>
        /// 获得指定实体类型的标签页视图模型
        /// </summary>
        /// <param name="entityType">指定实体类型</param>
        /// <returns>返回指定实体类型的标签页视图模型</returns>
        public static EntityTabViewModel GetEntityTabViewModel(EntityType entityType)
        {
            // Each call creates a fresh view model, and nothing is shared between tabs.
            switch (entityType)
            {
                case EntityType.Account:
                    return new AccountTabViewModel();
                case EntityType.Campaign:
                    return new CampaignTabViewModel();
                case EntityType.AdGroup:
                    return new AdGroupTabViewModel();
                case EntityType.Keyword:
                    return new KeywordTabViewModel();
                case EntityType.Ad:
                    return new AdTabViewModel();
                default:
                    // Unsupported types throw, matching the view factory, so the two factories
                    // fail on the same input.
                    throw new InvalidOperationException("不支持的类型!");
            }
        }
        #endregion
    }
}
