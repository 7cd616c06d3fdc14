// Stand-in for AvalonDock's LayoutDocument (not served by NuGet), written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Media;

namespace AvalonDock.Layout
{
    /// <summary>
    /// A document of a pane: a title, an icon and the content shown in its tab. It never floats here.
    /// Closing it (its tab's close button) raises Closing; unless cancelled it leaves its pane.
    /// </summary>
    public class LayoutDocument : INotifyPropertyChanged, INotifyPropertyChanging
    {
        private string title;
        private object content;
        private ImageSource iconSource;
        private bool canClose = true;
        private bool isSelected;

        public event PropertyChangedEventHandler PropertyChanged;

        public event PropertyChangingEventHandler PropertyChanging;

        public event EventHandler<CancelEventArgs> Closing;

        public string Title
        {
            get { return this.title; }
            set { this.SetProperty(ref this.title, value, "Title"); }
        }

        public object Content
        {
            get { return this.content; }
            set
            {
                this.SetProperty(ref this.content, value, "Content");
                this.ShowContent();
            }
        }

        public ImageSource IconSource
        {
            get { return this.iconSource; }
            set { this.SetProperty(ref this.iconSource, value, "IconSource"); }
        }

        /// <summary>
        /// Whether the tab shows a close button.
        /// </summary>
        public bool CanClose
        {
            get { return this.canClose; }
            set { this.SetProperty(ref this.canClose, value, "CanClose"); }
        }

        /// <summary>
        /// Whether the document shows in a window of its own; never, in this stand-in.
        /// </summary>
        public bool IsFloating
        {
            get { return false; }
        }

        /// <summary>
        /// True while the document's tab is the selected one of its pane.
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                this.SetProperty(ref this.isSelected, value, "IsSelected");
                if (this.Tab != null && this.Tab.IsSelected != value)
                {
                    this.Tab.IsSelected = value;
                }
            }
        }

        internal LayoutDocumentPane Parent { get; set; }

        internal TabItem Tab { get; set; }

        /// <summary>
        /// Puts a floating document back into its pane; a document here is always in its pane.
        /// </summary>
        public void Dock()
        {
        }

        /// <summary>
        /// Raises Closing; unless a handler cancels it, the document leaves its pane. Returns whether it did.
        /// </summary>
        internal bool Close()
        {
            CancelEventArgs args = new CancelEventArgs();
            EventHandler<CancelEventArgs> handler = this.Closing;
            if (handler != null)
            {
                handler(this, args);
            }
            if (args.Cancel)
            {
                return false;
            }
            if (this.Parent != null)
            {
                this.Parent.Children.Remove(this);
            }
            return true;
        }

        /// <summary>
        /// Called by the pane the document leaves: its tab goes.
        /// </summary>
        internal void RemoveFrom(LayoutDocumentPane pane)
        {
            if (this.Parent != pane)
            {
                return;
            }
            if (this.Tab != null)
            {
                this.Tab.Content = null;
                this.Tab = null;
            }
            this.Parent = null;
        }

        /// <summary>
        /// Puts the content into its tab.
        /// </summary>
        internal void ShowContent()
        {
            if (this.Tab != null)
            {
                this.Tab.Content = this.content;
            }
        }

        private void SetProperty<T>(ref T field, T value, string propertyName)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return;
            }
            PropertyChangingEventHandler changing = this.PropertyChanging;
            if (changing != null)
            {
                changing(this, new PropertyChangingEventArgs(propertyName));
            }
            field = value;
            PropertyChangedEventHandler changed = this.PropertyChanged;
            if (changed != null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
