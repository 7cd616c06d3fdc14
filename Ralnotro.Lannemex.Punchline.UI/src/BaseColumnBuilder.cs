/*
 * Builds the column definitions a data table uses for one entity type, as a muster of two groups:
 * one column per configured property, then one read-only, non-filterable column per statistic that
 * the entity's query reports. Subclasses supply EntityType, which both groups depend on, and may
 * override any of the group methods.
 */
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Lannemex.Punchline.Metadata;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Columns 构建器
    /// </summary>
    public abstract class BaseColumnBuilder
    {
        /// <summary>
        /// 返回Column集合，供DataTable生成列使用
        /// </summary>
        /// <returns></returns>
        public virtual ColumnInfoMuster GetColumnCollection()
        {
            ColumnInfoMuster muster = new ColumnInfoMuster();
            // The property group is added before the statistics group, so property columns come
            // first in the muster.
            muster.Add(GetPropertyColumnCollection());
            muster.Add(GetStatisticsColumnCollection());
            return muster;
        }

        /// <summary>
        /// 对原始属性添加列
        /// </summary>
        /// <returns></returns>
        public virtual ColumnInfoCollection GetPropertyColumnCollection()
        {
            ColumnInfoCollection columns = new ColumnInfoCollection();
            columns.Header = "属性";

            // The columns follow the order of the property configs returned for this EntityType.
            var propertyConfigs = PropertyConfigs.GetPropertyConfig(EntityType);
            foreach (var propertyConfig in propertyConfigs)
            {
                var column = new ColumnInfo(propertyConfig);
                columns.Add(column);
            }
            return columns;
        }

        public virtual ColumnInfoCollection GetStatisticsColumnCollection()
        {
            // The metric group holds one read-only column per statistic that this type's
            // distribute query returns (counts per parent); subclasses may override it.
            ColumnInfoCollection columns = new ColumnInfoCollection()
            {
                Header = "指标"
            };
            foreach (string statisticName in QueryInfoProvider.GetEntityQueryStatistics(EntityType))
            {
                // The field info is looked up under the statistic's own name, and the binding path
                // indexes EntityStatisticMetrics with that same name, so each statistic needs a
                // matching FieldMetadata entry.
                columns.Add(new ColumnInfo(new PropertyInfo(FieldMetadata.FieldInfos[statisticName])
                {
                    Field = "EntityObject.EntityStatisticMetrics[" + statisticName + "]",
                    IsFilterable = false,
                    IsReadonly = true
                }));
            }
            return columns;
        }

        /// <summary>
        /// Both group methods read this to choose the property configs and the statistics for the
        /// concrete builder.
        /// </summary>
        public abstract EntityType EntityType { get; }

    }
}
