/*
 * Supplies the base download dialog model with an account-structure process model. It turns that
 * process model's Closed event into this model's own Closed event, so the owner learns when the
 * download process ends.
 */
using System;

using Ralnotro.Lannemex.Punchline.Entities;

using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Metadata;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AccountFullInfoDownloadViewModel : AccountInfoDownloadViewModel
    {
		private AccountFullInfoDownloadProcessViewModel _processViewModel = new AccountFullInfoDownloadProcessViewModel();

        public AccountFullInfoDownloadViewModel(AccountObject currentAccount) : base(currentAccount)
        {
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
