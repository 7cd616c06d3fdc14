/*
 * Shows one column entry built from a ColumnInfo: the ColumnInfo becomes the DataContext, its
 * PropertyInfo.DisplayName is shown as content, and IsVisible stays two-way bound to the column's
 * IsVisible, while IsVisibleAndIsEnable is set once from a flag and is never bound.
 */
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    using Ralnotro.Lannemex.Punchline.UICommon;

    public class ColumnInfoItem : ContentControl
    {
        /// <summary>
        /// Fixed at construction from the isVisible argument, Visible for true and Collapsed for
        /// false; later changes to the column do not update it.
        /// </summary>
        public static readonly DependencyProperty IsVisibleAndIsEnableProperty =
            DependencyProperty.Register(
                "IsVisibleAndIsEnable",
                typeof(Visibility),
                typeof(ColumnInfoItem),
                new PropertyMetadata(Visibility.Visible));

        public Visibility IsVisibleAndIsEnable
        {
            get { return (Visibility)GetValue(IsVisibleAndIsEnableProperty); }
            set { SetValue(IsVisibleAndIsEnableProperty, value); }
        }

        public static readonly DependencyProperty IsVisibleProperty =
            DependencyProperty.Register(
                "IsVisible",
                typeof(bool),
                typeof(ColumnInfoItem),
                new PropertyMetadata(true));

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        public ColumnInfoItem(ColumnInfo columnInfo, bool isVisible)
            : this()
        {
            DataContext = columnInfo;
            IsVisibleAndIsEnable = isVisible ? Visibility.Visible : Visibility.Collapsed;
            this.SetBinding(ContentProperty, new Binding("PropertyInfo.DisplayName"));
            // TwoWay, so toggling IsVisible on this item writes the value back to the ColumnInfo.
            this.SetBinding(IsVisibleProperty, new Binding("IsVisible") { Mode = BindingMode.TwoWay });
        }

        public ColumnInfoItem()
        {
            DefaultStyleKey = typeof(ColumnInfoItem);
        }
    }
}
