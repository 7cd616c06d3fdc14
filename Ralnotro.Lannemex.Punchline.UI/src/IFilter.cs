/*
 * Exposes a header filter's comparison groups and the converter that turns their conditions into a
 * query filter.
 */
using System.Collections.Generic;
using System.Windows.Data;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 表头过滤器：若干比较条件组（组间为且，组内为或），以及把谓词条件转换为查询过滤的转换器。
    /// </summary>
    public interface IFilter
    {
        IEnumerable<CompareGroupItem> CompareGroupItems { get; }

        IValueConverter ValueConverter { get; }
    }
}
