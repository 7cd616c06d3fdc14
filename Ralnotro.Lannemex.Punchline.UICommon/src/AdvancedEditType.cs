/*
 * Kinds of advanced edit: replace or append text, numeric, URL, and ad group negative or
 * exact-negative keywords; None is zero.
 */
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public enum AdvancedEditType
    {
        None,
        ReplaceText,
        AppendText,
        NumericAdvancedEdit,
        UrlAdvancedEdit,
        AdGroupNegativeKeywordsAdvancedEdit,
        AdGroupExactNegativeKeywordsAdvancedEdit
    }
}
