/*
 * On load, walks the view's logical tree and hooks a shared static handler to each edit item it
 * reaches, so an item confirms its change as soon as it reports having changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// A base class for all entity edit controls
    /// </summary>
    public abstract class EntityEditBaseView : System.Windows.Controls.UserControl
    {
        protected EntityEditBaseView()
        {
            this.Loaded += (sender, e) => AttachEditItems(this);
        }

        /// <summary>
        /// 编辑项的修改即时写回实体（或实体集合）：视图模型编辑的就是它（取消时由它撤销）。
        /// 批量编辑视图也用它。
        /// </summary>
        public static void AttachEditItems(DependencyObject parent)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                var item = child as Ralnotro.Lannemex.Punchline.UIControls.BaseMultipleEditItem;
                if (item != null)
                {
                    // Loaded can fire again when the control re-enters the tree; removing the
                    // handler first is harmless if it was never attached and keeps each item to
                    // one subscription.
                    item.PropertyChanged -= EditItem_PropertyChanged;
                    item.PropertyChanged += EditItem_PropertyChanged;
                }
                else if (child is DependencyObject)
                {
                    // The walk only descends through children that are not edit items, so elements
                    // inside an edit item are not visited, and children that are not
                    // DependencyObjects, such as plain text, are skipped.
                    AttachEditItems((DependencyObject)child);
                }
            }
        }

        private static void EditItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var item = (Ralnotro.Lannemex.Punchline.UIControls.BaseMultipleEditItem)sender;
            // Acts only on a HasChanges notification whose new value is true, so a reset to false
            // starts no further confirmation.
            if (e.PropertyName == "HasChanges" && item.HasChanges)
            {
                item.ConfirmChange();
            }
        }
    }
}
