/*
 * Backs up data to a file: asks for a .backup file path, runs the export on an AsyncWorker, and
 * once it is done shows a message box and raises Canceled through the base class.
 */
using System.Collections.Generic;
using Ralnotro.Lannemex.Punchline.UICommon;
using Microsoft.Win32;
using Ralnotro.Normezo.Punchline.Feature;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class ExportToBackupViewModel:ExportViewModel
    {
        protected override void Export()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "backup file|*.backup";
            bool? result = sfd.ShowDialog();
            // ShowDialog yields true only when the user confirms a path; false or null returns
            // without exporting.
            if (result.HasValue&&result.GetValueOrDefault())
            {
                string fileAddress = sfd.FileName;
                AsyncWorker worker = new AsyncWorker(true);
                worker.DoWork += (param0,param1) =>
                {
                    SystemMantainance sm = new SystemMantainance();
                    sm.Export(fileAddress);
                };
                worker.RunWorkerCompleted += (sender, e) =>
                {
                    MessageBox.Show("备份完成!");
                    // Listeners of Canceled are told only after the backup has run, unlike
                    // Confirmed, which the base raises as soon as Export returns.
                    RaiseCancelEvent();
                };
                worker.Run();
            }
        }
    }
}
