using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    /// <summary>
    /// 帐户修改状态图标控件
    /// </summary>
    public class AccountSyncStatusMark : SyncStatusMark
    {
        /// <summary>
        /// Replaces the base mapping completely. ConflictStatus is ignored and ToolTipText is never
        /// set. Only Updated and Warning assign an icon. Every other status clears ImageSource,
        /// so no icon is shown when the status returns to Syncronized.
        /// </summary>
        protected override void SetImageSource()
        {
            this.ImageSource = null;
            switch (this.SyncStatus)
            {
                case SyncStatusType.UpToDate:
                    break;
                case SyncStatusType.ChildrenDirty:
                    break;
                case SyncStatusType.LocalNew:
                    break;
                case SyncStatusType.LocalUpdated:
                    this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/UpdatedStatus.png", UriKind.RelativeOrAbsolute));
                    break;
                case SyncStatusType.LocalDeleted:
                    break;
                case SyncStatusType.DownloadConflict:
                    this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/Warning.png", UriKind.RelativeOrAbsolute));
                    break;
                default:
                    break;
            }
        }
    }
}
