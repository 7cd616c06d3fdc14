/*
 * Creates a new, empty view model for an advanced edit type, matching AdvancedEditViewFactory case
 * by case; None and unmapped types give null. The view model's subclass is what the entity centers
 * in AdvancedEditCenter cast to when they apply the edit.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// 高级编辑功能ViewModel工厂类
    /// </summary>
    public static class AdvancedEditViewModelFactory
    {
        public static AdvancedEditViewModel GetAdvancedEditViewModel(AdvancedEditType advancedEditType)
        {
            switch (advancedEditType)
            {
                case AdvancedEditType.None:
                    return null;

                case AdvancedEditType.ReplaceText:
                    return new ReplaceEditViewModel();

                case AdvancedEditType.AppendText:
                    return new AppendEditViewModel();

                case AdvancedEditType.NumericAdvancedEdit:
                    return new NumericAdvancedEditViewModel();

                case AdvancedEditType.UrlAdvancedEdit:
                    return new UrlAdvancedEditViewModel();

                // The two negative keyword types get separate view model classes even though they
                // share a single view.
                case AdvancedEditType.AdGroupExactNegativeKeywordsAdvancedEdit:
                    return new AdGroupExactNegativeKeywordsAdvancedEditViewModel();

                case AdvancedEditType.AdGroupNegativeKeywordsAdvancedEdit:
                    return new AdGroupNegativeKeywordsAdvancedEditViewModel();

                default:
                    System.Diagnostics.Debug.WriteLine("未处理的类型!");
                    return null;
            }
        }
    }
}
