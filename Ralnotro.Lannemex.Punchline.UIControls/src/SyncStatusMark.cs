/*
 * Turns an item's sync state into an icon and tooltip text, stored in ImageSource and ToolTipText
 * for the control's template to use. SetImageSource reads SyncStatus first. For local new, updated
 * and deleted items it refines the choice by ConflictStatus and picks a pack-URI image from this
 * assembly's Resources/Images folder together with a fixed Chinese tooltip. The mapping runs when
 * the template is applied and whenever either status property changes. It is virtual, so a
 * subclass can replace the whole mapping.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using Ralnotro.Lannemex.Punchline.Entities;

namespace Ralnotro.Lannemex.Punchline.UIControls
{

    public class SyncStatusMark : ContentControl
    {

        /// <summary>
        /// Lets the theme style keyed by SyncStatusMark supply this control's template.
        /// </summary>
        static SyncStatusMark()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SyncStatusMark),
                new FrameworkPropertyMetadata(typeof(SyncStatusMark)));
        }


        /// <summary>
        /// Maps once the template exists. If neither status was ever set, no change callback has
        /// run before this point.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            SetImageSource();
        }



        /// <summary>
        /// Result of SetImageSource; null means no icon for the current status.
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
            DependencyProperty.Register("ImageSource",
            typeof(System.Windows.Media.ImageSource),
            typeof(SyncStatusMark),
            new PropertyMetadata(null));

        public System.Windows.Media.ImageSource ImageSource
        {
            get { return (System.Windows.Media.ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }


        /// <summary>
        /// Written only by the LocalNew, LocalUpdated and LocalDeleted branches. Every other status
        /// leaves the text from whichever status came before.
        /// </summary>
        public static readonly DependencyProperty ToolTipTextProperty =
           DependencyProperty.Register("ToolTipText",
           typeof(string),
           typeof(SyncStatusMark),
           new PropertyMetadata(null));

        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        /// <summary>
        /// Registered under the name "ConflictStatus", not the field's name, so styles and bindings
        /// refer to it as ConflictStatus.
        /// </summary>
        public static readonly DependencyProperty ConflictStatusTypeProperty =
           DependencyProperty.Register("ConflictStatus",
           typeof(ConflictStatusType),
           typeof(SyncStatusMark),
           new PropertyMetadata(ConflictStatusType.None, OnStatusTypeChanged));

        /// <summary>
        /// Only the LocalNew, LocalUpdated and LocalDeleted branches read this. For other statuses
        /// a change still triggers a new mapping but gives the same result.
        /// </summary>
        public ConflictStatusType ConflictStatus
        {
            get { return (ConflictStatusType)GetValue(ConflictStatusTypeProperty); }
            set { SetValue(ConflictStatusTypeProperty, value); }
        }

        /// <summary>
        /// Shared by both status properties and fired only on real value changes. Setting
        /// SyncStatus and then ConflictStatus maps twice, and the second pass sees both new values.
        /// </summary>
        private static void OnStatusTypeChanged(
   DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var SyncStatus = (d as SyncStatusMark);
            if (SyncStatus != null)
            {
                SyncStatus.SetImageSource();
            }
        }

        /// <summary>
        /// Defaults to UpToDate, which SetImageSource maps to no icon.
        /// </summary>
        public static readonly DependencyProperty SyncStatusProperty =
          DependencyProperty.Register("SyncStatus",
           typeof(SyncStatusType),
          typeof(SyncStatusMark),
          new PropertyMetadata(SyncStatusType.UpToDate, OnStatusTypeChanged));

        public SyncStatusType SyncStatus
        {
            get { return (SyncStatusType)GetValue(SyncStatusProperty); }
            set { SetValue(SyncStatusProperty, value); }
        }

        /// <summary>
        /// 根据状态值设置ImageSource绑定的Source
        /// </summary>
        protected virtual void SetImageSource()
        {
            #region 状态类型

            // Each call creates new BitmapImage objects from pack URIs that name this assembly.
            // The images must therefore stay at these resource paths in an assembly of that name.
            switch (this.SyncStatus)
            {
                case SyncStatusType.UpToDate:
                    this.ImageSource = null;
                    break;
                // default shares this section with ChildrenDirty, so any status not listed also
                // clears the icon. ToolTipText is left as it was.
                default:
                case SyncStatusType.ChildrenDirty:
                    this.ImageSource = null;
                    break;
                case SyncStatusType.LocalNew:
                    // For LocalNew only the two higher-level conflicts get their own image. None
                    // and any other value, such as Diff or SameChange, get the plain new-item
                    // icon.
                    switch (this.ConflictStatus)
                    {
                        case ConflictStatusType.HigherAdGroupConfilict:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/ConflictState/NewStatus_AdGroupDeleteConflict.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地新建(父级分组已删除)";
                            break;
                        case ConflictStatusType.HigherCampaignConflict:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/ConflictState/NewStatus_CampaignDeleteConflict.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地新建(父级计划已删除)";
                            break;
                        case ConflictStatusType.None:
                            // Tooltip strings are written inline here rather than read from
                            // resources.
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/NewStatus.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地新建";
                            break;
                        default:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/NewStatus.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地新建";
                            break;
                    }
                    break;
                case SyncStatusType.LocalUpdated:
                    // LocalUpdated gives each of the five listed conflict kinds its own
                    // ConflictState image and tooltip. Any other value falls back to the plain
                    // updated icon.
                    switch (this.ConflictStatus)
                    {
                        case ConflictStatusType.HigherAdGroupConfilict:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/ConflictState/UpdatedStatus_AdGroupDeleteConflict.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地修改(父级分组已删除)";
                            break;
                        case ConflictStatusType.HigherCampaignConflict:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/ConflictState/UpdatedStatus_CampaignDeleteConflict.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地修改(父级计划已删除)";
                            break;
                        case ConflictStatusType.Diff:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/ConflictState/UpdatedStatus_UpdateConflict.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地修改(冲突)";
                            break;
                        case ConflictStatusType.Deleted:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/ConflictState/UpdatedStatus_DeleteConflict.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地修改(已删除)";
                            break;
                        case ConflictStatusType.SameChange:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/ConflictState/UpdatedStatus_SameOperationConflict.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地修改(相同操作)";
                            break;
                        case ConflictStatusType.None:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/UpdatedStatus.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地修改";
                            break;
                        default:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/UpdatedStatus.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地修改";
                            break;
                    }
                    break;
                case SyncStatusType.LocalDeleted:
                    // LocalDeleted covers the same conflict kinds as LocalUpdated except Deleted,
                    // which here gets the default plain deleted icon.
                    switch (this.ConflictStatus)
                    {
                        case ConflictStatusType.HigherAdGroupConfilict:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/ConflictState/DeletedStatus_AdGroupDeleteConflict.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地删除(父级分组已删除)";
                            break;
                        case ConflictStatusType.HigherCampaignConflict:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/ConflictState/DeletedStatus_CampaignDeleteConflict.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地删除(父级计划已删除)";
                            break;
                        case ConflictStatusType.Diff:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/ConflictState/DeleteStatus_UpdateConflict.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地删除(冲突)";
                            break;
                        case ConflictStatusType.SameChange:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/ConflictState/DeletedStatus_SameOperationConflict.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地删除(相同操作)";
                            break;
                        case ConflictStatusType.None:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/DeletedStatus.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地删除";
                            break;
                        default:
                            this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/DeletedStatus.png", UriKind.RelativeOrAbsolute));
                            this.ToolTipText = "本地删除";
                            break;
                    }

                    break;
                case SyncStatusType.DownloadConflict:
                    // DownloadConflict ignores ConflictStatus and sets no tooltip.
                    this.ImageSource = new BitmapImage(new Uri("/Ralnotro.Lannemex.Punchline.UIControls;component/Resources/Images/Warning.png", UriKind.RelativeOrAbsolute));
                    break;
            }
            #endregion

        }

    }
}
