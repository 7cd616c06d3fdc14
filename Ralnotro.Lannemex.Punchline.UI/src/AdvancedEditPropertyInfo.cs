/*
 * Pairs a metadata field, handed to the PropertyInfo base, with the list of advanced edit types
 * the UI may offer for it; AdvancedEditPropertyInfoConfigs builds one of these per editable field.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// MetaData字段高级编辑类
    /// </summary>
    public class AdvancedEditPropertyInfo : PropertyInfo
    {
        public AdvancedEditPropertyInfo(FieldInfo fieldInfo)
            : base(fieldInfo)
        {
        }

        /// <summary>
        /// Starts as an empty list, not null, so a field with no configured types offers none.
        /// </summary>
        List<AdvancedEditType> _availableAdvancedEditTypes = new List<AdvancedEditType>();
        /// <summary>
        /// 可用的高级编辑功能类型
        /// </summary>
        public List<AdvancedEditType> AvailableAdvancedEditTypes
        {
            get
            {
                return this._availableAdvancedEditTypes;
            }
            set
            {
                this._availableAdvancedEditTypes = value;
            }
        }
    }
}
