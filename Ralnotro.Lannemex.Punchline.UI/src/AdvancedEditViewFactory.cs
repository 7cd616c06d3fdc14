/*
 * Maps an advanced edit type to a new WPF UserControl for entering that edit's settings. It
 * returns null for None and for any unmapped type, so callers must check for null.
 */
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 高级编辑功能界面UserControl工厂类
    /// </summary>
    public static class AdvancedEditViewFactory
    {
        public static UserControl GetAdvancedEditView(AdvancedEditType advancedEditType)
        {
            switch (advancedEditType)
            {
                case AdvancedEditType.None:
                    return null;

                case AdvancedEditType.ReplaceText:
                    return new ReplaceEditView();

                case AdvancedEditType.AppendText:
                    return new AppendEditView();

                case AdvancedEditType.UrlAdvancedEdit:
                    return new UrlAdvancedEditView();

                case AdvancedEditType.NumericAdvancedEdit:
                    return new NumericAdvancedEditView();

                // Both negative keyword types share one view; they differ only in the view model
                // that AdvancedEditViewModelFactory creates.
                case AdvancedEditType.AdGroupNegativeKeywordsAdvancedEdit:
                case AdvancedEditType.AdGroupExactNegativeKeywordsAdvancedEdit:
                    return new NegativeKeywordAdvancedEditView();

                default:
                    System.Diagnostics.Debug.WriteLine("未处理的类型!");
                    return null;
            }
        }
    }
}
