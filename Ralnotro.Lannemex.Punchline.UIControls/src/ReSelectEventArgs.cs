/*
 * Event data that carries one selected value, of any type, in a settable property.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class ReSelectEventArgs : EventArgs
    {
        object _selectedValue;
        public object SelectedValue
        {
            get { return _selectedValue; }
            set { _selectedValue = value; }
        }
    }
}
