/*
 * Supplies the base download dialog model with a recent-change process model. It raises this
 * model's Closed event when that process model closes, so the owner learns when the download
 * process ends.
 */
using System;

using Ralnotro.Lannemex.Punchline.Entities;

using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AccountRecentChangeInfoDownloadViewModel : AccountInfoDownloadViewModel
    {
		/// <summary>
		/// The process model is created along with this view model, and its Closed event is wired
		/// in the constructor.
		/// </summary>
		private AccountRecentChangeInfoDownloadProcessViewModel _processViewModel = new AccountRecentChangeInfoDownloadProcessViewModel();

        public AccountRecentChangeInfoDownloadViewModel(AccountObject currentAccount)
            : base(currentAccount)
        {
            AccountObject = currentAccount;
			_processViewModel.Closed += this._processViewModel_Closed;
        }

		private void _processViewModel_Closed(object sender, EventArgs e)
		{
			RaiseClosedEvent();
		}

		public override AccountInfoDownloadProcessViewModel AccountInfoDownloadProcessViewModel
		{
			get { return _processViewModel; }
		}
    }
}
