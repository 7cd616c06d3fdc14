/*
 * Relays view-change events from one provider to a list of registered observers. At construction
 * the notifier subscribes once to the provider's ViewChanged event through a listener object. That
 * listener's callback receives the notifier as an argument, and its detach action unsubscribes the
 * same handler. When the provider raises the event, each registered observer gets only the new
 * value, in registration order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Forms;
using Control=System.Windows.Controls.Control;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UI
{
    public class EntityReportViewChangeNotifier
    {
        private WeakEventListener<EntityReportViewChangeNotifier, ChangeEventArgs> eventListener;

        private IEntityReportViewChangeProvider _changeProvider;

        /// <summary>
        /// The provider must not be null here, because Init subscribes to it immediately and a null
        /// provider fails during construction.
        /// </summary>
        public EntityReportViewChangeNotifier(IEntityReportViewChangeProvider changeProvider)
        {
            this.ChangeProvider = changeProvider;
            this.Init();
        }

        public IEntityReportViewChangeProvider ChangeProvider
        {
            get { return this._changeProvider; }
            // Assigning a different provider later does not move the subscription; the listener
            // stays attached to the provider given to the constructor.
            set { this._changeProvider = value; }
        }

        private readonly List<IEntityReportViewChangeObserver> _changeObservers = new List
            <IEntityReportViewChangeObserver>();

        public List<IEntityReportViewChangeObserver> ChangeObservers
        {
            get { return this._changeObservers; }
        }

        private void Init()
        {
            if (this.eventListener == null)
            {
                // The detach action removes the same eventListener.OnEvent handler that the
                // subscription below adds, using the provider captured here.
                IEntityReportViewChangeProvider provider = this.ChangeProvider;
                this.eventListener = new WeakEventListener<EntityReportViewChangeNotifier, ChangeEventArgs>(this)
                                         {
                                             OnDetachAction =
                                                 weakEventListener =>
                                                 provider.ViewChanged -=
                                                 weakEventListener.OnEvent
                                         };
                // The callback reaches the notifier through the instance parameter, so the closure
                // itself holds no reference to it.
                this.eventListener.OnEventAction = (instance, source, eventArgs) => instance.ChangeProvider_ViewChanged(source, eventArgs);
                this.ChangeProvider.ViewChanged += this.eventListener.OnEvent;
            }
        }

        private void ChangeProvider_ViewChanged(object sender, ChangeEventArgs e)
        {
            // Observers must not register or unregister from inside OnViewChanged, because
            // changing a List while foreach enumerates it throws InvalidOperationException.
            foreach (IEntityReportViewChangeObserver observer in this.ChangeObservers)
            {
                observer.OnViewChanged(e.NewValue);
            }
        }

        public void RegisterChangeObserver(IEntityReportViewChangeObserver observer)
        {
            // The default equality check skips duplicates, so an observer registered twice is
            // still notified once per event.
            if (!this.ChangeObservers.Contains(observer))
            {
                this.ChangeObservers.Add(observer);
            }
        }

        public void UnRegisterChangeObserver(IEntityReportViewChangeObserver observer)
        {
            this.ChangeObservers.Remove(observer);
        }
    }

    public class ChangeEventArgs : EventArgs
    {
        private object _newValue;

        public object NewValue
        {
            get { return this._newValue; }
            set { this._newValue = value; }
        }
    }

    public class EntityReportViewChangeProvider : IEntityReportViewChangeProvider
    {
        #region IEntityReportViewChangeProvider Members

        public event EventHandler<ChangeEventArgs> ViewChanged;

        public void RaiseViewChangedEvent(object sender, object obj)
        {
            // With no subscribers nothing is raised and no event args are created; the caller's
            // sender is passed through instead of this provider.
            if (this.ViewChanged != null)
            {
                this.ViewChanged(sender, new ChangeEventArgs() { NewValue = obj });
            }
        }

        #endregion
    }
}
