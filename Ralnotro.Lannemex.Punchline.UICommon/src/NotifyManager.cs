/*
 * Relays notification messages from providers to observers, holding both only through weak
 * references so that registering does not keep either alive. Registering a provider points its
 * NotifyManager back to this manager, and the provider's Notify then calls Nofity. Nofity delivers
 * the message to every live observer in registration order and drops observers that have been
 * collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public class NotifyManager : INotifyManager<NotifyMessage>
    {
        private readonly List<WeakReference> _notifyObservers = new List<WeakReference>();
        private readonly List<WeakReference> _notifyProviders = new List<WeakReference>();

        public void RegisterNotifyProvider(INotifyProvider<NotifyMessage> notifyProvider)
        {
            // Skipped when a live entry already refers to the same instance, so NotifyManager is
            // set only on the first registration.
            if (!_notifyProviders.Any(p => p.IsAlive && p.Target == notifyProvider))
            {
                notifyProvider.NotifyManager = this;

                var reference = new WeakReference(notifyProvider);
                _notifyProviders.Add(reference);
            }
        }

        /// <summary>
        /// Only the weak reference is removed; the provider's NotifyManager still points here, so
        /// its Notify calls keep reaching observers.
        /// </summary>
        public void UnRegisterNotifyProvider(INotifyProvider<NotifyMessage> notifyProvider)
        {
            WeakReference weakReference = _notifyProviders.FirstOrDefault(p => p.IsAlive && p.Target == notifyProvider);
            if (weakReference != null)
            {
                _notifyProviders.Remove(weakReference);
            }
        }
        public void RegisterNotifyObserver(INofityObserver<NotifyMessage> notifyObserver)
        {
            // Duplicate registration of a live observer is ignored, so registering twice still
            // delivers each message once.
            if (!_notifyObservers.Any(p => p.IsAlive && p.Target == notifyObserver))
            {
                var reference = new WeakReference(notifyObserver);
                _notifyObservers.Add(reference);
            }
        }

        public void UnRegisterNotifyObserver(INofityObserver<NotifyMessage> notifyObserver)
        {
            WeakReference weakReference = _notifyObservers.FirstOrDefault(p => p.IsAlive && p.Target == notifyObserver);
            if (weakReference != null)
            {
                _notifyObservers.Remove(weakReference);
            }
        }
        /// <summary>
        /// Observers must not register or unregister on this manager from OnNext, because changing
        /// _notifyObservers during the foreach throws InvalidOperationException.
        /// </summary>
        public void Nofity(NotifyMessage message)
        {
            var deadList = new List<WeakReference>();
            foreach (WeakReference notifyObserver in _notifyObservers)
            {
                // Target is read once and kept in o, so an observer collected at any point is
                // treated as dead rather than called.
                var o = notifyObserver.Target as INofityObserver<NotifyMessage>;
                if (o != null)
                {
                    o.OnNext(message);
                }
                else
                {
                    deadList.Add(notifyObserver);
                }
            }

            // Dead entries are removed only after the loop, for that same reason.
            foreach (WeakReference reference in deadList)
            {
                _notifyObservers.Remove(reference);
            }
        }
    }
}
