/*
 * Presents a ColumnInfoMuster of column groups as one ColumnInfosPanel per non-empty group inside
 * the template's ColumnsPanel, and acts as an edit session over every ColumnInfo in it. Assigning
 * ColumnInfos rebuilds the panels and moves the weak collection-change listener to the new muster.
 * After that, OnSourceCollectionChanged inserts, removes or clears panels, using PanelIndex to
 * skip empty groups. BeginEdit starts an edit on each column, and the Confirm and Cancel buttons
 * end it through EndEdit or CancelEdit, which raise the Confirm or Cancel event. The Reset button
 * renumbers column order after a Yes/No prompt.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    using Ralnotro.Lannemex.Punchline.Metadata;
    using Ralnotro.Lannemex.Punchline.UICommon;

    public class ColumnSelector : Control, IEditableObject, IHandleCollectionChanged
    {
        public ColumnSelector()
        {
            DefaultStyleKey = typeof(ColumnSelector);
        }

        public static readonly DependencyProperty ColumnInfosProperty =
            DependencyProperty.Register(
                "ColumnInfos",
                typeof(ColumnInfoMuster),
                typeof(ColumnSelector),
                new PropertyMetadata(null, ColumnInfosChanged));

        private static void ColumnInfosChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColumnSelector columnSelector = d as ColumnSelector;
            columnSelector.SetColumns(e.NewValue as ColumnInfoMuster);
        }

        public ColumnInfoMuster ColumnInfos
        {
            get
            {
                var columnInfoMuster = GetValue(ColumnInfosProperty) as ColumnInfoMuster;
                return columnInfoMuster;
            }
            set
            {
                SetValue(ColumnInfosProperty, value);
            }
        }

        NotifyCollectionChangedWeakEventListener<ColumnSelector> _weakEventListener = null;
        /// <summary>
        /// BuildColumns reads the ColumnInfos property, which already holds the new value here. The
        /// old listener is detached on every change, including a change to null, so a replaced
        /// muster no longer drives panel updates.
        /// </summary>
        private void SetColumns(ColumnInfoMuster columnInfoMuster)
        {
            BuildColumns();
            if (_weakEventListener != null)
            {
                _weakEventListener.Detach();
                _weakEventListener = null;
            }
            if (columnInfoMuster != null)
            {
                _weakEventListener = new NotifyCollectionChangedWeakEventListener<ColumnSelector>(this);
                _weakEventListener.Init(columnInfoMuster);
            }
        }


        private Panel _columnsGrid;
        /// <summary>
        /// Empty groups get no panel, so child positions differ from muster positions; PanelIndex
        /// converts between the two.
        /// </summary>
        private void BuildColumns()
        {
            if (_columnsGrid != null)
            {
                _columnsGrid.Children.Clear();
                if (ColumnInfos != null)
                {
                    foreach (var columnInfos in ColumnInfos)
                    {
                        if (columnInfos.Count > 0)
                        {
                            AddColumnInfosPanel(columnInfos);
                        }
                    }
                }
            }
        }


        public void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_columnsGrid != null)
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // New groups are consecutive, so the n-th one sits at NewStartingIndex +
                        // n in the muster.
                        int i = 0;
                        foreach (var newItem in e.NewItems)
                        {
                            var newInfos = newItem as ColumnInfoCollection;
                            if (newInfos.Count > 0)
                            {
                                // PanelIndex counts the earlier new groups of this batch, and
                                // those are already inserted if non-empty, so each group lands
                                // just after them.
                                AddColumnInfosPanel(newInfos, PanelIndex(e.NewStartingIndex + i));
                            }
                            i++;
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        foreach (var oldItem in e.OldItems)
                        {
                            var oldInfos = oldItem as ColumnInfoCollection;
                            if (oldInfos.Count > 0)
                            {
                                // PanelIndex runs after the removal. Groups before
                                // OldStartingIndex are unchanged, so the position is the same for
                                // each removed group, and each RemoveAt shifts the next one into
                                // it.
                                RemoveColumnInfosPanel(oldInfos, PanelIndex(e.OldStartingIndex));
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        // Only clears the panels; the new contents are not rebuilt here.
                        _columnsGrid.Children.Clear();
                        break;
                }
            }
        }

        /// <summary>
        /// Counts the non-empty groups before musterIndex. Example: with group sizes 3, 0, 2, 4 and
        /// musterIndex 3 the result is 2, because only the groups of 3 and 2 come before it with a
        /// panel. ColumnInfos must be non-null.
        /// </summary>
        private int PanelIndex(int musterIndex)
        {
            int index = 0;
            int i = 0;
            foreach (var columnInfos in ColumnInfos)
            {
                if (i++ >= musterIndex)
                {
                    break;
                }
                if (columnInfos.Count > 0)
                {
                    index++;
                }
            }
            return index;
        }

        private void AddColumnInfosPanel(ColumnInfoCollection infos)
        {
            ColumnInfosPanel columnInfoPanel = new ColumnInfosPanel();
            columnInfoPanel.ColumnInfos = infos;
            columnInfoPanel.Margin = new Thickness(5, 2.5, 5, 2.5);
            _columnsGrid.Children.Add(columnInfoPanel);
        }

        /// <summary>
        /// Same panel setup as the appending overload used by full rebuilds, but it inserts at the
        /// child position that PanelIndex gives for incremental adds.
        /// </summary>
        private void AddColumnInfosPanel(ColumnInfoCollection infos, int index)
        {
            ColumnInfosPanel columnInfoPanel = new ColumnInfosPanel();
            columnInfoPanel.ColumnInfos = infos;
            columnInfoPanel.Margin = new Thickness(5, 2.5, 5, 2.5);
            _columnsGrid.Children.Insert(index, columnInfoPanel);
        }

        private void RemoveColumnInfosPanel(ColumnInfoCollection infos, int index)
        {
            _columnsGrid.Children.RemoveAt(index);
        }

        private Button _confirmButton;
        private Button _cancelButton;
        private Button _resetButton;
        /// <summary>
        /// Each part is optional and skipped when missing; the reset button's part is named Reset.
        /// BuildColumns runs last because panels can only be added once ColumnsPanel is known.
        /// </summary>
        public override void OnApplyTemplate()
        {
            _columnsGrid = GetTemplateChild("ColumnsPanel") as Panel;
            _confirmButton = GetTemplateChild("ConfirmButton") as Button;
            _cancelButton = GetTemplateChild("CancelButton") as Button;
            _resetButton = GetTemplateChild("Reset") as Button;
            if (_confirmButton != null)
            {
                _confirmButton.Click += new RoutedEventHandler(ConfirmButtonClick);
            }
            if (_cancelButton != null)
            {
                _cancelButton.Click += new RoutedEventHandler(CancelButtonClick);
            }
            if (_resetButton != null)
            {
                _resetButton.Click += new RoutedEventHandler(ResetButtonClick);
            }
            BuildColumns();
            base.OnApplyTemplate();
        }

        /// <summary>
        /// 重置
        /// </summary>
        private void ResetButtonClick(object sender, RoutedEventArgs e)
        {
            // Only a Yes answer renumbers. Order is assigned 0, 1, 2 and so on across all groups
            // in muster order; for example, groups of 2 and 3 columns get 0, 1 and then 2, 3, 4.
            if (MessageBox.Show("确定重置?", "注意", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                if (this.ColumnInfos != null)
                {
                    int i = 0;
                    foreach (ColumnInfoCollection columnInfoCollection in this.ColumnInfos)
                    {
                        foreach (ColumnInfo info in columnInfoCollection)
                        {
                            info.Order = i++;
                        }
                    }
                    this.ColumnInfos.RefreshColumns();
                }
            }
        }

        /// <summary>
        /// Guards the edit session, so repeated BeginEdit calls, or EndEdit and CancelEdit without
        /// an earlier BeginEdit, do nothing.
        /// </summary>
        bool _isEditing = false;
        /// <summary>
        /// ColumnInfos must be set before this is called, because it is enumerated without a null
        /// check.
        /// </summary>
        public void BeginEdit()
        {
            if (_isEditing == false)
            {
                _isEditing = true;
                foreach (var columnInfoCollection in this.ColumnInfos)
                {
                    foreach (var info in columnInfoCollection)
                    {
                        info.BeginEdit();
                    }
                }
            }
        }

        /// <summary>
        /// Commits every column and then raises Confirm; the Confirm button has no effect unless
        /// BeginEdit ran first.
        /// </summary>
        public void EndEdit()
        {
            if (_isEditing == true)
            {
                _isEditing = false;
                foreach (var columnInfoCollection in this.ColumnInfos)
                {
                    foreach (var info in columnInfoCollection)
                    {
                        info.EndEdit();
                    }
                }
                if (Confirm != null)
                {
                    Confirm(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Reverts every column through CancelEdit and then raises Cancel, under the same guard as
        /// EndEdit.
        /// </summary>
        public void CancelEdit()
        {
            if (_isEditing == true)
            {
                _isEditing = false;
                foreach (var columnInfoCollection in this.ColumnInfos)
                {
                    foreach (var info in columnInfoCollection)
                    {
                        info.CancelEdit();
                    }
                }
                if (Cancel != null)
                {
                    Cancel(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler Confirm;
        private void ConfirmButtonClick(object sender, RoutedEventArgs e)
        {
            EndEdit();
        }

        public event EventHandler Cancel;
        private void CancelButtonClick(object sender, RoutedEventArgs e)
        {
            CancelEdit();
        }

        /// <summary>
        /// Collapsed by default; this class never reads it, so its effect comes from the template.
        /// </summary>
        public static readonly DependencyProperty IsResetVisibilityProperty =
            DependencyProperty.Register("IsResetVisibility", typeof(Visibility), typeof(ColumnSelector), new PropertyMetadata(Visibility.Collapsed));

        public Visibility IsResetVisibility
        {
            get { return (Visibility)GetValue(IsResetVisibilityProperty); }
            set { SetValue(IsResetVisibilityProperty, value); }
        }
    }
}
