/*
 * Opens a modal window whose editor works on cloned schedules, so the caller's list is untouched
 * until the user confirms. On confirm, the edited list goes to the campaign, the old and new lists
 * are reported, and the window closes. ConfirmChanges writes a list into a CampaignObject's
 * entity.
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
    /// Edits one campaign's delivery time slots.
    /// </summary>
    public class CampaignScheduleCustomEditor : EntityComplexPropertyCustomEditor
    {
        public override void Edit(object objectValue, object propertyValue)
        {
            // If objectValue is not a Campaign, the assignment on confirm is skipped but the
            // completion event is still raised.
            var campaign = objectValue as Campaign;
            var schedules = propertyValue as List<Schedule>;
            Debug.Assert(schedules != null);
            var window = new CommonChildWindow("投放时段");
            // Each Schedule is cloned, so edits followed by a cancel never reach the original
            // list.
            var editor = new ScheduleEditor() { IsReadonly = IsReadonly, Schedules = schedules.Select(p => p.Clone() as Schedule).ToList() };
            window.Content = editor;
            editor.Confirmed += (param0, param1) =>
            {
                // ToList builds a new list, so the stored value does not share the editor's list
                // instance.
                var newValue = editor.Schedules.ToList();
                if (campaign != null)
                {
                    campaign.ScheduleInfo = newValue;
                }

                RaiseEditCompletedEvent(schedules, newValue);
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
            var campaign = objectValue as CampaignObject;
            Debug.Assert(campaign != null);
            var schedules = propertyValue as List<Schedule>;
            campaign.CampaignEntity.ScheduleInfo = schedules;
        }
    }
}
