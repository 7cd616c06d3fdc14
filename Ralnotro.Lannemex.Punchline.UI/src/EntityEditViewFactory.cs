/*
 * Returns a new edit view for each of the five entity types, shared by create and edit, and throws
 * InvalidOperationException for any other type value.
 */
namespace Ralnotro.Lannemex.Punchline.UI
{
    using System;
    using Ralnotro.Lannemex.Punchline.Entities;

    /// <summary>
    /// 该类用于生成各类实体编辑视图的工厂类
    /// </summary>
    public static class EntityEditViewFactory
    {
        #region Static Methods
        /// <summary>
        /// 获得指定实体类型的编辑视图（新建和编辑共用）
        /// </summary>
        /// <param name="entityType">指定实体类型</param>
        /// <returns>返回指定实体类型的编辑视图</returns>
        public static EntityEditBaseView GetView(EntityType entityType)
        {
            // Each call builds a fresh view, so two dialogs never share one view's state; a new
            // entity type needs its own case here or it reaches the throw.
            switch (entityType)
            {
                case EntityType.Account:
                    return new AccountEditView();
                case EntityType.Campaign:
                    return new CampaignEditView();
                case EntityType.AdGroup:
                    return new AdGroupEditView();
                case EntityType.Keyword:
                    return new KeywordEditView();
                case EntityType.Ad:
                    return new AdEditView();
                default:
                    throw new InvalidOperationException("不支持的类型!");
            }
        }
        #endregion
    }
}
