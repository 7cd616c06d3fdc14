/*
 * Edits the NegativeKeywordsInfo of a collection of ad groups through a modal
 * NegativeKeywordsEditor. The CollectionProperty is unwrapped, or replaced by an empty list when
 * IsSame is false, and a copy is handed to the editor. Confirming builds a new CollectionProperty
 * marked IsSame, assigns it to the collection, raises the edit-completed event, and closes the
 * window. ConfirmChanges simply assigns a supplied CollectionProperty.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AdGroupCollectionNegativeKeywordCustomEditor : EntityComplexPropertyCustomEditor
    {
        public override void Edit(object objectValue, object propertyValue)
        {
            var adGroupObjectCollection = objectValue as AdGroupObjectCollection;
            var collectionProperty = propertyValue as CollectionProperty<List<string>>;
            // Value is read only when IsSame is true; otherwise the starting list is empty.
            var exactNegativeKeywords = collectionProperty.IsSame ? collectionProperty.Value : new List<string>();
            Debug.Assert(exactNegativeKeywords != null);
            var window = new CommonChildWindow("否定关键词");
            // A copy of the list is edited, so a cancel leaves the original untouched. The limits
            // used here are AdGroupNegativeKeywordsMaxCount and AdGroupNegativeKeywordsMaxLength.
            var editor = new NegativeKeywordsEditor() { IsReadonly = IsReadonly, NegativeKeywords = exactNegativeKeywords.Select(p => p).ToList(), NegativeKeywordsMaxCount = EntityLimitation.AdGroupNegativeKeywordsMaxCount, NegativeKeywordMaxLength = EntityLimitation.AdGroupNegativeKeywordsMaxLength };
            window.Content = editor;
            editor.Confirmed += (param0, param1) =>
            {
                var newValue = new CollectionProperty<List<string>>() { IsSame = true, Value = editor.NegativeKeywords };
                if (adGroupObjectCollection != null)
                {
                    adGroupObjectCollection.NegativeKeywordsInfo = newValue;
                }

                // Reports the plain starting list as the old value and the wrapped property as the
                // new value.
                RaiseEditCompletedEvent(exactNegativeKeywords, newValue);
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
            var adGroupObjectCollection = objectValue as AdGroupObjectCollection;
            Debug.Assert(adGroupObjectCollection != null);
            var collectionProperty = propertyValue as CollectionProperty<List<string>>;
            adGroupObjectCollection.NegativeKeywordsInfo = collectionProperty;
        }
    }
}
