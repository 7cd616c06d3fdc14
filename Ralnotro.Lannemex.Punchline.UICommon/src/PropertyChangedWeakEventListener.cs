/*
 * Connects a property-change source to an instance through the WeakEventListener base. Init sets
 * how each event is forwarded to OnSourcePropertyChanged and how to unsubscribe, then subscribes
 * OnEvent.
 */
using System.ComponentModel;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 基于 <see cref="WeakEventListener&lt;TInstance&gt;"/>，用于处理 <see cref="INotifyPropertyChanged"/> 事件
    /// </summary>
    /// <typeparam name="TInstance"></typeparam>
    public class PropertyChangedWeakEventListener<TInstance> : WeakEventListener<TInstance, PropertyChangedEventArgs>
        where TInstance : class, IHandlePropertyChanged
    {
        public PropertyChangedWeakEventListener(TInstance instance)
            : base(instance)
        {
        }

        /// <summary>
        /// Init should be called once per listener; a second call subscribes again and keeps only
        /// the newest detach action.
        /// </summary>
        public void Init(INotifyPropertyChanged notifyPropertyChanged)
        {
            OnEventAction = (instance, source, eventArgs) => instance.OnSourcePropertyChanged(source, eventArgs);
            // The detach lambda captures the source so it can later remove exactly the OnEvent
            // handler added below.
            OnDetachAction = weakEventListener => notifyPropertyChanged.PropertyChanged -= weakEventListener.OnEvent;
            notifyPropertyChanged.PropertyChanged += OnEvent;
        }
    }
}
