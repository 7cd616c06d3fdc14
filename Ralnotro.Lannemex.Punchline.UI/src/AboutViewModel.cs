/*
 * Backs an about screen by reading a display name from the application's resource dictionary and
 * building a version string from two version constants, exposing both as change-notifying
 * properties. Two commands are created on first use: one raises the Confirmed event so a host can
 * react to the user confirming, and the other opens a web page in a separate process.
 * Application.Current must exist when the view model is constructed.
 */
using System;
using System.Diagnostics;
using System.Windows;
using Ralnotro.Lannemex.Punchline.UICommon;
using Ralnotro.Lannemex.Punchline.Enviroment;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            // If the resource value is not a string, the as cast sets Name to null instead of
            // throwing.
            this.Name = Application.Current.Resources["DianJingName"] as string;
            this.Version = string.Format("版本{0} {1}", Enviroment.Version.FULL_VERSION_NUMBER, Enviroment.Version.VERSION);
        }

        #region data  properties
        private string _name;

        public string Name
        {
            get
            {
                return this._name;
            }
            set
            {
                // Raises PropertyChanged only on a real change, so assigning the same value does
                // not refresh bindings.
                if (this._name != value)
                {
                    this._name = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }
        private string _version;

        public string Version
        {
            get
            {
                return this._version;
            }
            set
            {
                if (this._version != value)
                {
                    this._version = value;
                    this.OnPropertyChanged("Version");
                }
            }
        }
		
        #endregion
		

        #region properties

        private VisualCommand _confirmCommand;

        public VisualCommand ConfirmCommand
        {
            get
            {
                // The command is created on first read and reused afterwards, so every binding
                // gets the same instance.
                if (this._confirmCommand == null)
                {
                    this._confirmCommand = new VisualCommand(this.OnConfirm);
                }
                return _confirmCommand;
            }
            set
            {
                if (this._confirmCommand != value)
                {
                    this._confirmCommand = value;
                    this.OnPropertyChanged("ConfirmCommand");
                }
            }
        }
		#endregion
		
		#region event

        public event EventHandler Confirmed;
        private void OnConfirm()
        {
            // With no subscriber, confirming does nothing instead of throwing a null reference
            // exception.
            if (this.Confirmed != null)
            {
                this.Confirmed(this, EventArgs.Empty);
            }
        }
        #endregion
		

        #region properties

        private VisualCommand _visitRalnotroWebSiteCommand;

        public VisualCommand VisitRalnotroWebSiteCommand
        {
            get
            {
                if (this._visitRalnotroWebSiteCommand == null)
                {
                    this._visitRalnotroWebSiteCommand = new VisualCommand(this.OnVisitRalnotroWebSite);
                }
                return _visitRalnotroWebSiteCommand;
            }
        }
		#endregion
		
		#region event

        private void OnVisitRalnotroWebSite()
        {
            // The page opens in a separate process started by Process.Start; nothing waits for
            // that process.
            Process.Start(new ProcessStartInfo("http://www.vendor.example/"));
        }
		#endregion
		
    }
}
