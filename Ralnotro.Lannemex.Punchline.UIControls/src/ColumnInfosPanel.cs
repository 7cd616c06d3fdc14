/*
 * Lists the columns of one ColumnInfoCollection as ColumnInfoItem entries inside a templated
 * ListBox. Setting ColumnInfos makes the collection the DataContext, attaches a weak
 * collection-change listener and rebuilds the list. After that, OnSourceCollectionChanged inserts
 * or removes single items to match Add and Remove changes. The list exists only after
 * OnApplyTemplate finds the ColumnInfoPanel part, so building is skipped until then and repeated
 * there. The HeaderBrush binding and the all-columns check box bindings use paths on the
 * DataContext, so they resolve against the collection.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;
using System.Windows.Data;
using System.Windows.Media;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    using Ralnotro.Lannemex.Punchline.Metadata;
    using Ralnotro.Lannemex.Punchline.UICommon;

    public class ColumnInfosPanel : Control,IHandleCollectionChanged
    {
        public ColumnInfosPanel()
        {
            DefaultStyleKey = typeof(ColumnInfosPanel);
            // The path resolves against DataContext, which SetColumns later sets to the
            // collection, so the brush follows the collection's HeaderBrush property.
            SetBinding(HeaderBrushProperty, new Binding("HeaderBrush"));
        }

        public static readonly DependencyProperty ColumnInfosProperty =
            DependencyProperty.Register(
                "ColumnInfos",
                typeof(ColumnInfoCollection),
                typeof(ColumnInfosPanel),
                new PropertyMetadata(null, ColumnInfosChanged));

        /// <summary>
        /// Runs whenever the property takes a different value; a value that is not a
        /// ColumnInfoCollection reaches SetColumns as null.
        /// </summary>
        private static void ColumnInfosChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColumnInfosPanel columnInfosPanel = d as ColumnInfosPanel;
            columnInfosPanel.SetColumns(e.NewValue as ColumnInfoCollection);
        }

        public ColumnInfoCollection ColumnInfos
        {
            get
            {
                return GetValue(ColumnInfosProperty) as ColumnInfoCollection;
            }
            set
            {
                SetValue(ColumnInfosProperty, value);
            }
        }

        NotifyCollectionChangedWeakEventListener<ColumnInfosPanel> _weakEventListener = null;
        /// <summary>
        /// A null collection only clears DataContext and leaves the previous listener and list
        /// items in place. Otherwise any previous listener is detached first, so only the new
        /// collection feeds OnSourceCollectionChanged.
        /// </summary>
        private void SetColumns(ColumnInfoCollection columnInfos)
        {
            DataContext = columnInfos;
            if (columnInfos != null)
            {
                if (_weakEventListener != null)
                {
                    _weakEventListener.Detach();
                    _weakEventListener = null;
                }
                _weakEventListener = new NotifyCollectionChangedWeakEventListener<ColumnInfosPanel>(this);
                _weakEventListener.Init(columnInfos);
                BuildColumns();
            }
        }

        private ListBox _columnInfoPanel;
        /// <summary>
        /// Repopulates from scratch in collection order. It does nothing before the template is
        /// applied and gives an empty list when ColumnInfos is null.
        /// </summary>
        private void BuildColumns()
        {
            if (_columnInfoPanel != null)
            {
                _columnInfoPanel.Items.Clear();
                if (ColumnInfos != null)
                {
                    foreach (var columnInfo in ColumnInfos)
                    {
                        AddColumnInfo(columnInfo);
                    }
                }
            }
        }

        public void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_columnInfoPanel != null)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // New items are consecutive, so the n-th one goes to NewStartingIndex + n;
                        // for example, two items added at 3 land at 3 and 4.
                        int i = 0;
                        foreach (var newItem in e.NewItems)
                        {
                            AddColumnInfo(newItem as ColumnInfo, e.NewStartingIndex + i++);
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        // Each removal shifts the following items down, so removing at
                        // OldStartingIndex repeatedly takes out a consecutive block. Actions other
                        // than Add and Remove change nothing here.
                        foreach (var oldItem in e.OldItems)
                        {
                            RemoveColumnInfo(oldItem as ColumnInfo, e.OldStartingIndex);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Used for full rebuilds: a column is shown collapsed when its FieldInfo is in
        /// FixedColumns.instance, and visible otherwise.
        /// </summary>
        private void AddColumnInfo(ColumnInfo info)
        {
            if (FixedColumns.instance.Contains(info.PropertyInfo.FieldInfo))
            {
                ColumnInfoItem columnInfoItem = new ColumnInfoItem(info, false);
                _columnInfoPanel.Items.Add(columnInfoItem);
            }
            else
            {
                ColumnInfoItem columnInfoItem = new ColumnInfoItem(info, true);
                _columnInfoPanel.Items.Add(columnInfoItem);
            }
        }

        /// <summary>
        /// Used for incremental inserts; here the collapsed items are chosen by three fixed Field
        /// paths rather than by FixedColumns.
        /// </summary>
        private void AddColumnInfo(ColumnInfo info, int index)
        {
            //强制任务sync相关的字段隐藏
            if (info.PropertyInfo.Field == "EntityObject.Entity.SyncStatus" || info.PropertyInfo.Field == "EntityObject.Entity.SyncErrorCode" || info.PropertyInfo.Field == "EntityObject.Name")
            {
                ColumnInfoItem columnInfoItem = new ColumnInfoItem(info, false);
                _columnInfoPanel.Items.Insert(index, columnInfoItem);
            }
            else
            {
                ColumnInfoItem columnInfoItem = new ColumnInfoItem(info, true);
                _columnInfoPanel.Items.Insert(index, columnInfoItem);
            }
        }

        private void RemoveColumnInfo(ColumnInfo info, int index)
        {
            _columnInfoPanel.Items.RemoveAt(index);
        }

        /// <summary>
        /// Template parts are optional. A missing AllCheckBox is skipped, and a missing
        /// ColumnInfoPanel leaves the list null, so every later build and change is ignored.
        /// </summary>
        public override void OnApplyTemplate()
        {
            var allCheckBox = this.GetTemplateChild("AllCheckBox") as CheckBox;
            if (allCheckBox != null)
            {
                allCheckBox.SetBinding(CheckBox.ContentProperty, new Binding("Header") { Mode = BindingMode.TwoWay });
                allCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsChecked") { Mode = BindingMode.TwoWay });
            }
            _columnInfoPanel = this.GetTemplateChild("ColumnInfoPanel") as ListBox;
            BuildColumns();
            base.OnApplyTemplate();
        }


        public static readonly DependencyProperty HeaderBrushProperty =
            DependencyProperty.Register(
                "HeaderBrush",
                typeof(Brush),
                typeof(ColumnInfosPanel),
                new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public Brush HeaderBrush
        {
            get { return (Brush)GetValue(HeaderBrushProperty); }
            set { SetValue(HeaderBrushProperty, value); }
        }
    }
}
