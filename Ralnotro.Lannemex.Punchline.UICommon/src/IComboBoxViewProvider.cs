/*
 * Gives access to a WPF ComboBox; unlike the other control providers it does not extend
 * IViewProvider.
 */
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UICommon
{
    public interface IComboBoxViewProvider
    {
        ComboBox ComboBox { get; }
    }
}
