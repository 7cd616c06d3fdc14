// Stand-in for AvalonDock's LayoutDocument (not served by NuGet), written from this project's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace AvalonDock.Layout
{
    /// <summary>
    /// A document of a pane: a title, an icon and the content shown in its tab, or, while it floats,
    /// in a window of its own. Closing it (its tab's close button, or its floating window) raises
    /// Closing; unless cancelled it leaves its pane.
    /// </summary>
    public class LayoutDocument : INotifyPropertyChanged, INotifyPropertyChanging
    {
        private string title;
        private object content;
        private ImageSource iconSource;
        private bool canClose = true;
        private bool isFloating;
        private bool isSelected;
        private Window floatingWindow;
        private bool windowClosing;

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
                if (this.content != value)
                {
                    // The old content leaves its host before the new one comes in.
                    this.HideContent();
                    this.SetProperty(ref this.content, value, "Content");
                    this.ShowContent();
                }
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
        /// True while the document shows in a window of its own rather than in its pane.
        /// </summary>
        public bool IsFloating
        {
            get { return this.isFloating; }
            private set { this.SetProperty(ref this.isFloating, value, "IsFloating"); }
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
        /// Moves the document out of its pane into a window of its own.
        /// </summary>
        public void Float()
        {
            if (this.IsFloating || this.Tab == null)
            {
                return;
            }
            this.IsFloating = true;
            this.HideContent();
            Window window = new Window { Width = 800, Height = 600, Owner = Window.GetWindow(this.Tab) };
            window.SetBinding(Window.TitleProperty, new Binding("Title") { Source = this });
            window.Closing += this.OnFloatingWindowClosing;
            this.floatingWindow = window;
            this.Tab.Visibility = Visibility.Collapsed;
            if (this.IsSelected)
            {
                this.Parent.SelectFirstDockedExcept(this);
                this.IsSelected = false;
            }
            this.ShowContent();
            window.Show();
        }

        /// <summary>
        /// Puts a floating document back into its pane and selects it.
        /// </summary>
        public void Dock()
        {
            if (!this.IsFloating)
            {
                return;
            }
            this.LeaveWindow();
            if (this.Tab != null)
            {
                this.Tab.Visibility = Visibility.Visible;
                this.ShowContent();
                this.IsSelected = true;
            }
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

        private void OnFloatingWindowClosing(object sender, CancelEventArgs e)
        {
            if (this.floatingWindow == null)
            {
                return;
            }
            bool closed;
            this.windowClosing = true;
            try
            {
                closed = this.Close();
            }
            finally
            {
                this.windowClosing = false;
            }
            if (this.floatingWindow == null)
            {
                // Docked back (by a Closing handler, or by leaving the pane): the empty window closes.
                return;
            }
            e.Cancel = !closed;
        }

        /// <summary>
        /// Called by the pane the document leaves: its tab goes and a floating window closes.
        /// </summary>
        internal void RemoveFrom(LayoutDocumentPane pane)
        {
            if (this.Parent != pane)
            {
                return;
            }
            if (this.IsFloating)
            {
                this.LeaveWindow();
            }
            if (this.Tab != null)
            {
                this.Tab.Content = null;
                this.Tab = null;
            }
            this.Parent = null;
        }

        /// <summary>
        /// Ends floating: the content leaves the window, which closes unless it is closing already.
        /// </summary>
        private void LeaveWindow()
        {
            Window window = this.floatingWindow;
            this.HideContent();
            this.floatingWindow = null;
            this.IsFloating = false;
            if (!this.windowClosing)
            {
                window.Close();
            }
        }

        /// <summary>
        /// Puts the content into its host: the floating window while floating, else the tab.
        /// </summary>
        internal void ShowContent()
        {
            if (this.floatingWindow != null)
            {
                this.floatingWindow.Content = this.content;
            }
            else if (this.Tab != null)
            {
                this.Tab.Content = this.content;
            }
        }

        private void HideContent()
        {
            if (this.floatingWindow != null)
            {
                this.floatingWindow.Content = null;
            }
            if (this.Tab != null)
            {
                this.Tab.Content = null;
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
