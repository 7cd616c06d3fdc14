/*
 * Groups column descriptions under a header and links each column into a tree of filter nodes, so
 * filter notices from a column reach this group's node and beyond. Adding a column sets this
 * collection's node as its parent, and removing the column clears that link. IsChecked reports
 * whether every column is visible; setting it shows or hides them all while keeping fixed columns
 * visible.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.Metadata;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class ColumnInfoCollection : ObservableCollection<ColumnInfo>
    {
        /// <summary>
        /// The handler is wired in the constructor, so columns added at any point after
        /// construction get linked.
        /// </summary>
        public ColumnInfoCollection()
        {
            InitEventHandler();
        }
        
        private string _header = string.Empty;


        public string Header
        {
            get { return _header; }
            set
            {
                if (_header != value)
                {
                    this._header = value;
                    OnPropertyChanged("Header");
                }
            }
        }

        public bool IsChecked
        {
            get
            {
                // An empty collection counts as checked, since no column in it is hidden.
                var result = true;

                foreach (var columnInfo in this)
                {
                    if (columnInfo.IsVisible == false)
                    {
                        result = false;
                        break;
                    }
                }
                return result;
            }
            // This setter raises no IsChecked notice itself; callers use OnIsCheckedChanged after
            // changing visibility.
            set
            {
                foreach (var item in this)
                {
                    // Columns whose field is in the shared fixed list are always set visible, so
                    // unchecking a group still leaves them shown.
                    if (FixedColumns.instance.Contains(item.PropertyInfo.FieldInfo))
                    {
                        item.IsVisible = true;
                    }
                    else
                    {
                        item.IsVisible = value;
                    }
                }
            }
        }

        public void OnIsCheckedChanged()
        {
            OnPropertyChanged("IsChecked");
        }

        /// <summary>
        /// Routes to ObservableCollection's protected event-args overload, so Header and IsChecked
        /// notices go out through the collection's own PropertyChanged.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        private void InitEventHandler()
        {
            this.CollectionChanged += this.ColumnInfoCollection_CollectionChanged;
        }

        private readonly ColumnInfoTreeNode _columnInfoTreeNode = new ColumnInfoTreeNode();

        public ColumnInfoTreeNode ColumnInfoTreeNode
        {
            get { return _columnInfoTreeNode; }
        }

        private void ColumnInfoCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            var columnInfo = item as ColumnInfo;
                            // Linking to this node means the column's OnFilter climbs through this
                            // group and on to whatever parent this node has.
                            columnInfo.ColumnInfoTreeNode.ParentNode = this.ColumnInfoTreeNode;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            var columnInfo = item as ColumnInfo;
                            // Clearing the parent stops a removed column's filter notices from
                            // reaching this group.
                            columnInfo.ColumnInfoTreeNode.ParentNode = null;
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    if (e.NewItems != null)
                    {
                        foreach (var item in e.NewItems)
                        {
                            var columnInfo = item as ColumnInfo;
                            columnInfo.ColumnInfoTreeNode.ParentNode = this.ColumnInfoTreeNode;
                        }
                    }
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            var columnInfo = item as ColumnInfo;
                            columnInfo.ColumnInfoTreeNode.ParentNode = null;
                        }
                    }
                    break;
            }
        }
    }
}
