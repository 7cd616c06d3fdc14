// Stand-in for System.Windows.Interactivity's Interaction.Behaviors attached collection (not served by NuGet), written from this project's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// Holds the attached property through which behaviours are set on an element in XAML:
    /// &lt;i:Interaction.Behaviors&gt;&lt;local:SomeBehavior /&gt;&lt;/i:Interaction.Behaviors&gt;.
    /// </summary>
    public static class Interaction
    {
        // Registered under another name than "Behaviors", so that XAML always goes through
        // GetBehaviors and adds to the element's own collection.
        private static readonly DependencyProperty BehaviorsProperty =
            DependencyProperty.RegisterAttached("ShadowBehaviors", typeof (BehaviorCollection), typeof (Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            BehaviorCollection behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }

    /// <summary>
    /// The behaviours of one element: each is attached to the element when added and detached when removed.
    /// </summary>
    public sealed class BehaviorCollection : Freezable, IList
    {
        private readonly DependencyObject owner;
        private readonly List<Behavior> items = new List<Behavior>();

        internal BehaviorCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        public int Count
        {
            get { return this.items.Count; }
        }

        public void Add(Behavior behavior)
        {
            this.Insert(this.items.Count, behavior);
        }

        public void Insert(int index, Behavior behavior)
        {
            if (behavior == null)
            {
                throw new ArgumentNullException("behavior");
            }
            this.items.Insert(index, behavior);
            // Attached first, so that OnAttached and the property-changed callbacks fired when the
            // behaviour's bindings resolve (next line) find AssociatedObject set.
            behavior.Attach(this.owner);
            this.OnFreezablePropertyChanged(null, behavior);
        }

        public void RemoveAt(int index)
        {
            Behavior behavior = this.items[index];
            this.items.RemoveAt(index);
            behavior.Detach();
            this.OnFreezablePropertyChanged(behavior, null);
        }

        public bool Remove(Behavior behavior)
        {
            int index = this.items.IndexOf(behavior);
            if (index < 0)
            {
                return false;
            }
            this.RemoveAt(index);
            return true;
        }

        public void Clear()
        {
            while (this.items.Count > 0)
            {
                this.RemoveAt(this.items.Count - 1);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        protected override Freezable CreateInstanceCore()
        {
            throw new NotSupportedException("A behavior collection belongs to one element and is not copied.");
        }

        #region IList

        object IList.this[int index]
        {
            get { return this.items[index]; }
            set { throw new NotSupportedException(); }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        int IList.Add(object value)
        {
            this.Add((Behavior)value);
            return this.items.Count - 1;
        }

        bool IList.Contains(object value)
        {
            return this.items.Contains(value as Behavior);
        }

        int IList.IndexOf(object value)
        {
            return this.items.IndexOf(value as Behavior);
        }

        void IList.Insert(int index, object value)
        {
            this.Insert(index, (Behavior)value);
        }

        void IList.Remove(object value)
        {
            this.Remove(value as Behavior);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            ((ICollection)this.items).CopyTo(array, index);
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return ((ICollection)this.items).SyncRoot; }
        }

        #endregion
    }
}
