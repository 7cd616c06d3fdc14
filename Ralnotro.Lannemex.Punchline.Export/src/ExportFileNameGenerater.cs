/*
 * Builds export file names by joining a caller-supplied prefix with a Chinese display name for the
 * entity type and a .csv extension.
 */
using System;
using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.Export
{
    /// <summary>
    /// 用于生成导出单的文件名。
    /// </summary>
    public static class ExportFileNameGenerater
    {
        /// <summary>
        /// The prefix is used as given, so GetName(EntityType.Campaign, "report") returns
        /// report_推广计划.csv, and no directory or character checks are made.
        /// </summary>
        public static string GetName(EntityType entityType, string fileName)
        {
            return string.Format("{0}_{1}.csv", fileName, GetEntityTypeDisplayName(entityType));
        }


        public static string GetEntityTypeDisplayName(EntityType entityType)
        {
            switch (entityType)
            {
                    
                case EntityType.Account:
                    return "推广账户";
                case EntityType.Campaign:
                    return "推广计划";
                case EntityType.AdGroup:
                    return "推广组";
                case EntityType.Keyword:
                    return "关键词";
                case EntityType.Ad:
                    return "创意";
                // Any other type throws, which stops GetName before a file path is produced.
                default:
                    throw new System.InvalidOperationException("不支持的类型!");
            }
        }
    }
}
