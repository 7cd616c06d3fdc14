/*
 * Edits the delivery schedules of a collection of campaigns in a modal ScheduleEditor. The
 * CollectionProperty is unwrapped, or an empty list is used when IsSame is false, and each
 * Schedule is cloned before editing. On confirm, the editor's schedules are copied into a new
 * list, wrapped with IsSame true, stored as ScheduleInfo, and reported with the old list.
 * ConfirmChanges assigns a supplied CollectionProperty as is.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class CampaignCollectionScheduleCustomEditor : EntityComplexPropertyCustomEditor
    {
        public override void Edit(object objectValue, object propertyValue)
        {
            var campaignObjectCollection = objectValue as CampaignObjectCollection;
            var collectionProperty = propertyValue as CollectionProperty<List<Schedule>>;
            var schedules = collectionProperty.IsSame ? collectionProperty.Value : new List<Schedule>();
            Debug.Assert(schedules != null);
            var window = new CommonChildWindow("投放时段");
            // Every Schedule is cloned, so edits to individual entries stay off the originals if
            // the user cancels.
            var editor=new ScheduleEditor() { IsReadonly = IsReadonly, Schedules = schedules.Select(p => p.Clone() as Schedule).ToList() };
            window.Content = editor;
            editor.Confirmed += (param0, param1) =>
            {
                // ToList puts the result in a new list rather than holding the editor's
                // collection.
                var newValue = new CollectionProperty<List<Schedule>>() { IsSame = true, Value = editor.Schedules.ToList() };
                if (campaignObjectCollection != null)
                {
                    campaignObjectCollection.ScheduleInfo = newValue;
                }

                // Old value is the unwrapped list and new value the wrapped property.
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
            var campaignObjectCollection = objectValue as CampaignObjectCollection;
            Debug.Assert(campaignObjectCollection != null);
            var collectionProperty = propertyValue as CollectionProperty<List<Schedule>>;
            campaignObjectCollection.ScheduleInfo = collectionProperty;
        }
    }
}
