// Stand-in for System.Windows.Interactivity's Behavior/Behavior<T> (not served by NuGet), written from this project's callers.
using System;

namespace System.Windows.Interactivity
{
    /// <summary>
    /// A behaviour attached to one element through <see cref="Interaction"/>. It is a Freezable so that,
    /// held in the element's behaviour collection, its bindings find the element's DataContext.
    /// </summary>
    public abstract class Behavior : Freezable
    {
        private DependencyObject associatedObject;

        internal DependencyObject AssociatedObjectCore
        {
            get { return this.associatedObject; }
        }

        internal void Attach(DependencyObject dependencyObject)
        {
            this.associatedObject = dependencyObject;
            this.OnAttached();
        }

        internal void Detach()
        {
            if (this.associatedObject != null)
            {
                this.OnDetaching();
                this.associatedObject = null;
            }
        }

        /// <summary>
        /// Called after the behaviour has been attached; AssociatedObject is set.
        /// </summary>
        protected virtual void OnAttached()
        {
        }

        /// <summary>
        /// Called before the behaviour is detached; AssociatedObject is still set.
        /// </summary>
        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(this.GetType());
        }
    }

    /// <summary>
    /// A behaviour for elements of type T.
    /// </summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        /// <summary>
        /// The element the behaviour is attached to; null while it is not attached.
        /// </summary>
        protected T AssociatedObject
        {
            get { return (T)this.AssociatedObjectCore; }
        }
    }
}
