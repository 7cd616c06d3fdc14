/*
 * Service for handling errors that arrive as exceptions, async completion arguments, or WPF
 * dispatcher unhandled-exception events.
 */
using System;
using System.Windows.Threading;
using System.ComponentModel;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IErrorService : IService
    {

        void DealError(Exception e);

        void DealError(AsyncCompletedEventArgs arg);

        void DealError(DispatcherUnhandledExceptionEventArgs e);
    }
}
