/*
 * Marks a negative-keyword edit as aimed at an ad group's exact list, which routes it to
 * ExactNegativeKeywordsInfo in AdGroupAdvancedEditCeneter.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AdGroupExactNegativeKeywordsAdvancedEditViewModel : NegativeKeywordsAdvancedEditViewModel
    {
        public override AdvancedEditType AdvancedEditType
        {
            get { return AdvancedEditType.AdGroupExactNegativeKeywordsAdvancedEdit; }
        }
    }
}
