/*
 * Assigns the given column set to ColumnInfos before calling BeginEdit, so the edit starts from
 * that set.
 */
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    ///     设定列窗口内容：列选择器，打开时即开始编辑，确定提交、取消撤回（Confirm/Cancel/CancelEdit 来自 ColumnSelector）
    /// </summary>
    public class ColumnSettingChildWindow : ColumnSelector
    {
        public ColumnSettingChildWindow(ColumnInfoMuster columnInfoMuster)
        {
            ColumnInfos = columnInfoMuster;
            BeginEdit();
        }
    }
}
