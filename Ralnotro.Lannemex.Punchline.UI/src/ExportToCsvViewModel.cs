/*
 * Shows a save dialog filtered to .csv files and reads the chosen path only when the user confirms
 * it.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class ExportToCsvViewModel:ExportViewModel
    {
        protected override void Export()
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "csv file|*.csv";
            string fileAddress;
            bool? result = sfd.ShowDialog();
            if(result.HasValue&&result.GetValueOrDefault())
            {
                fileAddress = sfd.FileName;
            }
        }
    }
}
