/*
 * Edits one campaign's delivery region IDs in a modal RegionEditor. It clones the shared
 * RegionContext, expands its top-level regions, and marks the campaign's current IDs as selected.
 * On confirm, it reads the selected regions back as IDs, stores them on the Campaign, and raises
 * the edit-completed event. ConfirmChanges writes a given ID list to the entity inside a
 * CampaignObject.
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
    public class CampaignRegionCustomEditor : EntityComplexPropertyCustomEditor
    {
        public override void Edit(object objectValue, object propertyValue)
        {
            var campaign = objectValue as Campaign;
            var regionIds = propertyValue as List<int>;
            Debug.Assert(regionIds != null);
            var window = new CommonChildWindow("投放地域");
            var editor=new RegionEditor() { IsReadonly = IsReadonly };
            // Working on the clone keeps expansion and selection changes off
            // CurrentContext.RegionContext. Each top-level region is expanded before display.
            var regionContext = CurrentContext.RegionContext.Clone() as RegionContext;
            if (regionContext.Regions != null)
            {
                foreach (var p in regionContext.Regions)
                {
                    p.IsExpanded = true;
                }
            }

            editor.Regions = regionContext.Regions;
            // Marks the campaign's existing IDs in the same Regions the editor shows.
            regionContext.SetSelectedRegions(regionIds);
            window.Content = editor;
            editor.Confirmed += (param0, param1) =>
            {
                // IDs are collected from regionContext's selection. With regions 3 and 7 checked,
                // newIds holds those two IDs.
                var newIds = regionContext.GetSelectedRegions().Select(p => p.Region.ID).ToList();
                // When objectValue is not a Campaign, only the event is raised.
                if (campaign != null)
                {
                    campaign.RegionInfo = newIds;
                }

                RaiseEditCompletedEvent(regionIds, newIds);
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
            // Casts to CampaignObject and writes through CampaignEntity, unlike Edit, which casts
            // to Campaign.
            var campaign = objectValue as CampaignObject;
            Debug.Assert(campaign != null);
            var regionIds = propertyValue as List<int>;
            campaign.CampaignEntity.RegionInfo = regionIds;
        }
    }
}
