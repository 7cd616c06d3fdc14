/*
 * Edits one comparison value as free text. Value maps straight onto InputValue, validation defers
 * to CommonValidation for the inherited ValueType, and the edit methods back up and restore the
 * text.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ralnotro.Lannemex.Punchline.Common;
using Ralnotro.Lannemex.Punchline.UICommon;

namespace Ralnotro.Lannemex.Punchline.UIControls
{
    public class TextCompareInputItem : CompareInputItem
    {
        static TextCompareInputItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextCompareInputItem), new FrameworkPropertyMetadata(typeof(TextCompareInputItem)));
        }

        private string _inputValue;
        public string InputValue
        {
            get
            {
                return _inputValue;
            }
            set
            {
                if (_inputValue != value)
                {
                    _inputValue = value;
                    OnPropertyChanged("InputValue");
                }
            }
        }


        public override object Value
        {
            get
            {
                // Returns the text as entered, as a string and not converted to ValueType.
                return InputValue;
            }
            set
            {
                // Non-string values are stored through ToString, so a boxed int 42 becomes "42".
                // The setter raises Value in addition to the InputValue notification from the
                // property it sets.
                if (InputValue != value)
                {
                    InputValue = value == null ? null : value.ToString();
                    OnPropertyChanged("Value");
                }
            }
        }

        public override bool ValidateInput(out string errorMessage)
        {
            var isSuccess = UICommon.CommonValidation.Validate(InputValue, ValueType, out errorMessage);
            return isSuccess;
        }


        private string _backupInputValue;
        public override void BeginEdit()
        {
            if (!IsEditing)
            {
                IsEditing = true;
                // Taken once per edit session; EndEdit discards it and CancelEdit writes it back
                // through InputValue.
                _backupInputValue = InputValue;
            }
        }

        public override void EndEdit()
        {
            if (IsEditing)
            {
                IsEditing = false;
                _backupInputValue = null;
            }
        }

        public override void CancelEdit()
        {
            if (IsEditing)
            {
                IsEditing = false;
                InputValue = _backupInputValue;
            }
        }
    }
}
