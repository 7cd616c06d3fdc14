/*
 * Edits the delivery regions of a collection of campaigns. Edit takes the region IDs from the
 * CollectionProperty, or an empty list when IsSame is false, and marks them as selected in a
 * cloned RegionContext. It then shows the tree of regions in a RegionEditor. On confirm, the
 * selected regions are read back from that context as IDs, wrapped with IsSame true, stored on the
 * collection, and reported. ConfirmChanges assigns a given CollectionProperty directly.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;
using Ralnotro.Lannemex.Punchline.UICommon.Model;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class CampaignCollectionRegionCustomEditor : EntityComplexPropertyCustomEditor
    {
        public override void Edit(object objectValue, object propertyValue)
        {
            var campaignObjectCollection = objectValue as CampaignObjectCollection;
            var collectionProperty = propertyValue as CollectionProperty<List<int>>;
            var regionIds = collectionProperty.IsSame ? collectionProperty.Value : new List<int>();
            Debug.Assert(regionIds != null);
            var window = new CommonChildWindow("投放地域");
            var editor=new RegionEditor() { IsReadonly = IsReadonly };
            // Expansion and selection are applied to the object returned by Clone, not to
            // CurrentContext.RegionContext itself. Every top-level region is expanded so the tree
            // opens fully.
            var regionContext = CurrentContext.RegionContext.Clone() as RegionContext;
            if (regionContext.Regions != null)
            {
                foreach (var p in regionContext.Regions)
                {
                    p.IsExpanded = true;
                }
            }

            editor.Regions = regionContext.Regions;
            // Selection is set on the same Regions objects the editor displays.
            regionContext.SetSelectedRegions(regionIds);
            window.Content = editor;
            editor.Confirmed += (param0, param1) =>
            {
                // The result comes from regionContext, not from the editor. For example, if the
                // regions with IDs 3 and 7 end up selected, newIds holds those two IDs.
                var newIds = regionContext.GetSelectedRegions().Select(p => p.Region.ID).ToList();
                var newValue = new CollectionProperty<List<int>>() { IsSame = true, Value = newIds };
                if (campaignObjectCollection != null)
                {
                    campaignObjectCollection.RegionInfo = newValue;
                }

                RaiseEditCompletedEvent(regionIds, newValue);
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
            var campaignObjectCollection = objectValue as CampaignObjectCollection;
			Debug.Assert(campaignObjectCollection != null);
            var collectionProperty = propertyValue as CollectionProperty<List<int>>;
            campaignObjectCollection.RegionInfo = collectionProperty;
        }
    }
}
