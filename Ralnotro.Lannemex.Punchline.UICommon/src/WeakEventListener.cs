/*
 * Sits between an event source and a listener so that the subscription does not keep the listener
 * alive. The source's event is wired to OnEvent, which forwards to OnEventAction while the
 * instance still lives. Once the instance has been collected, the next event calls Detach, which
 * runs OnDetachAction so that it can remove the subscription.
 */
using System;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    /// <summary>
    /// 弱事件监听者：只以弱引用持有监听实例，实例被回收后下一次事件到来时自动 Detach。
    /// </summary>
    /// <typeparam name="TInstance">监听实例的类型</typeparam>
    /// <typeparam name="TEventArgs">事件参数的类型</typeparam>
    public class WeakEventListener<TInstance, TEventArgs> where TInstance : class
    {
        private readonly WeakReference _weakInstance;

        public WeakEventListener(TInstance instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            _weakInstance = new WeakReference(instance);
        }

        /// <summary>
        /// 事件到来时调用：(实例, 事件源, 事件参数)
        /// </summary>
        public Action<TInstance, object, TEventArgs> OnEventAction { get; set; }

        /// <summary>
        /// Detach 时调用，用于取消订阅
        /// </summary>
        public Action<WeakEventListener<TInstance, TEventArgs>> OnDetachAction { get; set; }

        public void OnEvent(object source, TEventArgs eventArgs)
        {
            // Reading Target once into a local keeps the instance alive for the rest of this call.
            var target = (TInstance)_weakInstance.Target;
            if (target != null)
            {
                if (OnEventAction != null)
                {
                    OnEventAction(target, source, eventArgs);
                }
            }
            else
            {
                Detach();
            }
        }

        public void Detach()
        {
            if (OnDetachAction != null)
            {
                OnDetachAction(this);
                // Cleared after the call, so later Detach calls, whether explicit or from OnEvent,
                // do nothing.
                OnDetachAction = null;
            }
        }
    }
}
