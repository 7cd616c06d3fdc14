/*
 * Displays an error described by an ErrorContext object.
 */
using System.Windows.Threading;
using System.Windows.Markup;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IErrorDisplayer
    {
        void ShowError(ErrorContext errorContext);
    }
}
