/*
 * Marks a negative-keyword edit as aimed at an ad group's ordinary list, which steers
 * AdGroupAdvancedEditCeneter to NegativeKeywordsInfo.
 */
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AdGroupNegativeKeywordsAdvancedEditViewModel : NegativeKeywordsAdvancedEditViewModel
    {
        public override AdvancedEditType AdvancedEditType
        {
            get { return AdvancedEditType.AdGroupNegativeKeywordsAdvancedEdit; }
        }
    }
}
