/*
 * Receives property-change notifications from a source through the standard PropertyChanged
 * handler signature.
 */
using System.ComponentModel;
namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IHandlePropertyChanged
    {
        void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e);
    }
}
