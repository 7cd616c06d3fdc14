/*
 * Confirms a captcha entry: the Confirm command receives the Captcha control as its parameter and
 * calls its Validate. Confirmed is raised only when validation passes; otherwise ChangeCaptcha is
 * called so the user gets a new challenge.
 */
using System;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.UIControls;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class CaptchaViewModel : BaseViewModel
    {
        private VisualCommand _confirmCommand;
        public VisualCommand ConfirmCommand
        {
            get
            {
                if (_confirmCommand == null)
                {
                    this._confirmCommand = new VisualCommand<Captcha>(OnConfirm);
                }
                return _confirmCommand;
            }
            // The setter replaces the command without raising a property change.
            set { _confirmCommand = value; }
        }

        private void OnConfirm(Captcha captcha)
        {
            if (captcha.Validate())
            {
                RaiseConfirmedEvent();
            }
            else
            {
                captcha.ChangeCaptcha();
            }
        }

        public event EventHandler Confirmed;
        private void RaiseConfirmedEvent()
        {
            if (Confirmed != null)
            {
                Confirmed(this, EventArgs.Empty);
            }
        }
    }
}
