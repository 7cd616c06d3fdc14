/*
 * Opens a modal child window in which the user edits an account's list of excluded IP strings.
 * Edit gives a copy of the list to an ExcludeIPsEditor; on confirm it stores the edited list on
 * the Account and raises the edit-completed event with the old and new lists. Cancel only closes
 * the window. ConfirmChanges applies a given list directly to the entity held by an AccountObject.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AccountExcludeIPsCustomEditor : EntityComplexPropertyCustomEditor
    {
        public override void Edit(object objectValue, object propertyValue)
        {
            var account = objectValue as Account;
            var excludeIPs = propertyValue as List<string>;
            Debug.Assert(excludeIPs != null);
            var window = new CommonChildWindow("排除IP");
            // The editor receives a new list holding the same strings, so changes made before a
            // cancel never reach the caller's list. The allowed number of entries comes from
            // EntityLimitation.
            var editor = new ExcludeIPsEditor() { IsReadonly = IsReadonly, ExcludeIPs = excludeIPs.Select(p => p).ToList(), ExcludeIPsMaxCount = EntityLimitation.AccountExcludeIPsMaxCount };
            window.Content = editor;
            editor.Confirmed += (param0, param1) =>
            {
                // When objectValue is not an Account, nothing is stored, but the event is still
                // raised.
                if (account != null)
                {
                    account.ExcludeIPInfos = editor.ExcludeIPs;
                }

                RaiseEditCompletedEvent(excludeIPs, editor.ExcludeIPs);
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
            var account = objectValue as AccountObject;
            Debug.Assert(account != null);
            var excludeIPs = propertyValue as List<string>;
            account.AccountEntity.ExcludeIPInfos = excludeIPs;
        }
    }
}
