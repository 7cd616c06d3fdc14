/*
 * Connects a collection-change source to an instance through the WeakEventListener base. Init sets
 * how each event is forwarded to the instance's OnSourceCollectionChanged and how to unsubscribe,
 * then subscribes OnEvent to the source.
 */
using System.Collections.Specialized;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 基于 <see cref="WeakEventListener&lt;TInstance&gt;"/>，用于处理 <see cref="INotifyCollectionChanged"/> 事件
    /// </summary>
    /// <typeparam name="TInstance"></typeparam>
    public class NotifyCollectionChangedWeakEventListener<TInstance> :
        WeakEventListener<TInstance, NotifyCollectionChangedEventArgs>
        where TInstance : class, IHandleCollectionChanged
    {
        public NotifyCollectionChangedWeakEventListener(TInstance instance)
            : base(instance)
        {
        }

        /// <summary>
        /// Calling Init again adds a second subscription and replaces the detach action, so only
        /// the latest source can be detached.
        /// </summary>
        public void Init(INotifyCollectionChanged notifyCollectionChanged)
        {
            // The lambda receives the instance as an argument and captures nothing, so the
            // delegate itself holds no reference to it.
            OnEventAction = (instance, source, eventArgs) => instance.OnSourceCollectionChanged(source, eventArgs);
            OnDetachAction = weakEventListener => notifyCollectionChanged.CollectionChanged -= weakEventListener.OnEvent;
            notifyCollectionChanged.CollectionChanged += OnEvent;
        }
    }
}
