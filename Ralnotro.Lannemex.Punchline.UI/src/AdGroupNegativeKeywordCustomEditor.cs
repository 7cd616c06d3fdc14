/*
 * Opens a child window with a keyword editor, seeded from a copy of the group's negative keywords
 * and capped by the ad group limits. Confirming writes the new list to the AdGroup entity when one
 * was passed, reports the old and new lists and closes the window; cancelling only closes it.
 * ConfirmChanges instead expects the AdGroupObject wrapper and stores the list on its
 * AdGroupEntity.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Edits a single ad group's broad negative keywords with the broad-keyword limits.
    /// </summary>
    public class AdGroupNegativeKeywordCustomEditor : EntityComplexPropertyCustomEditor
    {
        public override void Edit(object objectValue, object propertyValue)
        {
            var adGroup = objectValue as AdGroup;
            var negativeKeywords = propertyValue as List<string>;
            Debug.Assert(negativeKeywords != null);
            var window = new CommonChildWindow("否定关键词");
            // Select(p => p).ToList() gives the editor its own list, so edits in the dialog leave
            // the caller's list untouched until Confirm.
            var editor = new NegativeKeywordsEditor() { IsReadonly = IsReadonly, NegativeKeywords = negativeKeywords.Select(p => p).ToList(), NegativeKeywordsMaxCount = EntityLimitation.AdGroupNegativeKeywordsMaxCount, NegativeKeywordMaxLength = EntityLimitation.AdGroupNegativeKeywordsMaxLength };
            window.Content = editor;
            editor.Confirmed += (param0, param1) =>
            {
                if (adGroup != null)
                {
                    adGroup.NegativeKeywordsInfo = editor.NegativeKeywords;
                }

                // The original list object and the editor's list are both passed, so subscribers
                // can compare before and after.
                RaiseEditCompletedEvent(negativeKeywords, editor.NegativeKeywords);
                window.Close();
            };
            editor.Canceled += (param0, param1) =>
            {
                window.Close();
            };
            window.ShowDialog();
        }


        public override void ConfirmChanges(object objectValue, object propertyValue)
        {
            var adGroup = objectValue as AdGroupObject;
            Debug.Assert(adGroup != null);
            var negativeKeywords = propertyValue as List<string>;
            adGroup.AdGroupEntity.NegativeKeywordsInfo = negativeKeywords;
        }
    }
}
